/*
 * Base class for charts that tracks the data range (min and max), a border for each side and the
 * size of one grid step, and computes the board's integer size from them. The range starts at
 * (0,0) to (1,1) and grows through CheckMinMax as derived classes feed it points. DefineMinMax
 * fixes the range and turns growth off on both axes, and AuteResize can turn growth back on for
 * each axis separately. Borders are stored per FourWayDirection and can either be set outright or
 * only raised.
 */
using System;
using System.Collections.Generic;
using Mogre;
using Seltalia.MogreUtil.Materials;
using Seltalia.Util.Data;

namespace Seltalia.MogreUtil.Visual.Chart
{
  public abstract class ChartBoard
  {  
    /// <summary>
    /// Holds the four sides added in the constructor; SetBorderIfBigger and GetSize read them by
    /// key and would throw if one were missing.
    /// </summary>
    protected SortedList<FourWayDirection, uint> border = new SortedList<FourWayDirection, uint>();
    protected Vector2 min;
    protected Vector2 max;
    protected bool hAutoresize = true;
    protected bool vAutoresize = true;

    /// <summary>
    /// The size of one grid step in chart units, used by the Point overload of DefineMinMax.
    /// </summary>
    internal float stepWidth;
    internal float stepHeight;

    public Vector2 Min
    {
      get { return min; }
    }

    public Vector2 Max
    {
      get { return max; }
    }

    public SortedList<FourWayDirection, uint> Border
    {
      get { return border; }
    }

    public float StepWidth
    {
      get { return stepWidth; }
    }

    public float StepHeight
    {
      get { return stepHeight; }
    }

    public ChartBoard(float intervallWidth, float intervallHeight)
    {
      this.stepWidth = intervallWidth;
      this.stepHeight = intervallHeight;

      this.min = Vector2.ZERO;
      this.max = Vector2.UNIT_SCALE;

      this.border.Add(FourWayDirection.East, 0);
      this.border.Add(FourWayDirection.North, 0);
      this.border.Add(FourWayDirection.West, 0);
      this.border.Add(FourWayDirection.South, 0);
    }

    public void DefineMinMax(Vector2 min, Vector2 max)
    {
      this.min = min;
      this.max = max;
      this.hAutoresize = false;
      this.vAutoresize = false;
    }

    public void DefineMinMax(System.Drawing.Point minStep, System.Drawing.Point maxStep)
    {
      // Steps are scaled into chart units; for example, minStep (2,3) with a step width of 0.5 and
      // a step height of 10 gives (1,30).
      this.min = new Vector2(minStep.X * stepWidth, minStep.Y * stepHeight);
      this.max = new Vector2(maxStep.X * stepWidth, maxStep.Y * stepHeight);
      this.hAutoresize = false;
      this.vAutoresize = false;
    }

    public void SetBorderIfBigger(uint allBorders)
    {
      SetBorderIfBigger(allBorders, allBorders, allBorders, allBorders);
    }

    public void SetBorderIfBigger(uint lowerAndLeft, uint upperAndRight)
    {
      // Maps upperAndRight to North and East, and lowerAndLeft to South and West.
      SetBorderIfBigger(upperAndRight, lowerAndLeft, lowerAndLeft, upperAndRight);
    }

    public void SetBorderIfBigger(uint upper, uint lower, uint left, uint right)
    {
      // Each side keeps the larger of its current and new value; for example, a current North of 5
      // with an upper of 3 stays 5.
      SetBorder(
        System.Math.Max(border[FourWayDirection.North], upper),
        System.Math.Max(border[FourWayDirection.South], lower),
        System.Math.Max(border[FourWayDirection.West], left),
        System.Math.Max(border[FourWayDirection.East], right)
      );
    }

    public void SetBorder(uint upper, uint lower, uint left, uint right)
    {
      border[FourWayDirection.North] = upper;
      border[FourWayDirection.South] = lower;
      border[FourWayDirection.West] = left;
      border[FourWayDirection.East] = right;
    }

    public void SetBorder(uint lowerAndLeft, uint upperAndRight)
    {
      border[FourWayDirection.South] = border[FourWayDirection.West] = lowerAndLeft;
      border[FourWayDirection.North] = border[FourWayDirection.East] = upperAndRight;
    }

    public void SetBorder(uint allBorders)
    {
      border[FourWayDirection.North] = border[FourWayDirection.South] =
        border[FourWayDirection.West] = border[FourWayDirection.East] = allBorders;
    }

    protected void CheckMinMax(ref Vector2 point)
    {
      if (hAutoresize)
      {
        // Only one end can move per call; while min.x is no greater than max.x, a point below min
        // cannot also lie above max.
        if (point.x < min.x)
          min.x = point.x;
        else if (point.x > max.x)
          max.x = point.x;
      }
      if (vAutoresize)
      {
        if (point.y < min.y)
          min.y = point.y;
        else if (point.y > max.y)
          max.y = point.y;
      }
    }

    public System.Drawing.Size GetSize()
    {
      return GetSize(1.0f, 1.0f);
    }

    public System.Drawing.Size GetSize(float horizontalScale, float verticalScale)
    {
      // The width is the east and west borders plus the x range, scaled, truncated and then
      // increased by one; for example, borders of 10 and 10 with a range of 0 to 100 at scale 1
      // give 121.
      return new System.Drawing.Size(
        (int)(((border[FourWayDirection.East] + border[FourWayDirection.West]) + max.x - min.x) * horizontalScale) + 1,
        (int)(((border[FourWayDirection.North] + border[FourWayDirection.South]) + max.y - min.y) * verticalScale) + 1);
    }

    public void AuteResize(bool isEnabledHorizontal, bool isEnabledVertical)
    {
      hAutoresize = isEnabledHorizontal;
      vAutoresize = isEnabledVertical;
    }
  }
}
