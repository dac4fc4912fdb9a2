/*
 * A line chart that adds a rectangular marker plane at every n-th data point, on top of the meshes
 * built by LineChart. Each marker is centred on its point with the size identationSize, has its
 * corners passed through CheckBounding, and is built by CreatePlane with a running index. The
 * marker material is disposed here together with the base chart.
 */
using System;
using System.Collections.Generic;
using Mogre;
using Seltalia.MogreUtil.Materials;
namespace Seltalia.MogreUtil.Visual.Chart
{
  public class LineChartWithIdentations : LineChart
  {
    const float HEIGHT = 1f;
    Vector2 identationSize;
    MaterialWrapper identationMaterial;
    /// <summary>
    /// Stays 1, giving a marker on every point, when the constructor without identationSteps is
    /// used; a value of 0 would make the modulo below throw DivideByZeroException.
    /// </summary>
    int steps = 1;

    public LineChartWithIdentations(float lineThickness,
      MaterialWrapper lineMaterial,
      Vector2 identationSize,
      MaterialWrapper identationMaterial,
      int identationSteps,
      params Vector2[] points)
      : base(lineThickness, lineMaterial, points)
    {
      this.identationSize = identationSize;
      this.identationMaterial = identationMaterial;
      this.steps = identationSteps;
    }

    public LineChartWithIdentations(float lineThickness,
      MaterialWrapper lineMaterial,
      Vector2 identationSize,
      MaterialWrapper identationMaterial,
      params Vector2[] points)
      : base(lineThickness, lineMaterial, points)
    {
      this.identationSize = identationSize;
      this.identationMaterial = identationMaterial;
    }

    protected override List<MeshPtr> MakeMeshes()
    {
      List<MeshPtr> meshes = new List<MeshPtr>();
      meshes.AddRange(base.MakeMeshes());

      // Goes up by one with each CreatePlane call, even a call that returns null.
      int index = 1;
      for (int i = 0; i < points.Count; ++i)
      {
        // With steps set to 3, points 0, 3, 6 and so on get markers.
        if (i % steps != 0)
          continue;

        // For example, a point (4,2) with a size of (1,0.5) gives the corners (3.5,1.75) and
        // (4.5,2.25).
        var start = new Vector2(points[i].x - identationSize.x * 0.5f, points[i].y - identationSize.y * 0.5f);
        var end = new Vector2(points[i].x + identationSize.x * 0.5f, points[i].y + identationSize.y * 0.5f);
        CheckBounding(ref start);
        CheckBounding(ref end);

        var id = CreatePlane(start, end, identationMaterial, HEIGHT, index++);
        if (id != null)
          meshes.Add(id);
      }

      return meshes;
    }

    public override float GetMaximumOverlap()
    {
      // A marker reaches half of its larger dimension past its point; for example, a size of
      // (1,0.5) makes the overlap at least 0.5.
      return System.Math.Max(base.GetMaximumOverlap(),
        0.5f * System.Math.Max(identationSize.x, identationSize.y));
    }

    public override void Dispose()
    {
      if (identationMaterial != null)
        identationMaterial.Dispose();

      // Set to null so that a second Dispose skips it.
      identationMaterial = null;

      base.Dispose();
    }
  }
}
