/*
 * Turns a polyline, kept sorted by x, into one ribbon mesh of fixed thickness. MakeMeshes computes
 * offset points on both sides of each point: upper lies left of the travel direction and lower
 * lies right. At each interior corner, the inner side gets a single mitre vertex where its
 * adjacent offset edges cross, and the outer side gets two vertices. A per-corner flag records
 * which side got the pair, and the index buffer reads these flags when joining the two vertex
 * lists into triangles. Changing points, thickness or material marks the chart dirty so the next
 * Commit rebuilds it.
 */
using System;
using System.Collections.Generic;
using Mogre;
using Seltalia.MogreUtil.Materials;

namespace Seltalia.MogreUtil.Visual.Chart
{
    public class LineChart : ChartMesh
    {
        #region VARIABLE MEMBERS
		
        protected List<Vector2> points = new List<Vector2>();
        /// <summary>
        /// Holds the last point in sorted order, which need not be the point most recently added.
        /// </summary>
        internal Vector2 lastPoint = Vector2.ZERO;
        private float thickness;
        private MaterialWrapper material;
		
        #endregion

        #region Accessors

        public float Thickness
        {
            get { return thickness; }
            set
            {
                thickness = value;
                this.isDirty = true;
            }
        }

        public MaterialWrapper Material
        {
            get { return material; }
            set
            {
                material = value;
                this.isDirty = true;
            }
        }

        public int PointCount
        {
            get { return points.Count; }
        }

        #endregion

        #region CONSTRUCTION / DESTRUCTION

        public LineChart(float thickness, MaterialWrapper material, params Vector2[] points)
            : base("LineChart")
        {
            this.thickness = thickness;
            this.material = material;
            this.points.AddRange(points);
        }

        #endregion
		
        #region PUBLIC METHODS
		
        public void Add(Vector2 point)
        {
            this.points.Add(point);
            // Only an out-of-order point triggers the full re-sort; appending points in increasing
            // x keeps the list sorted cheaply.
            if (this.points.Count > 1 && point.x < this.points[this.points.Count - 2].x)
                SortPointsHorizontally();
            this.lastPoint = this.points[this.points.Count - 1];
            this.isDirty = true;
        }

        public void Clear()
        {
            this.points.Clear();
            this.isDirty = true;
        }

        public void SortPointsHorizontally()
        {
            // Exchange sort by ascending x, quadratic in the number of points.
            for (int i = 0; i < this.points.Count; i++)
                for (int j = i + 1; j < this.points.Count; j++)
                    if (points[j].x < points[i].x)
                    {
                        Vector2 exchange = points[i];
                        points[i] = points[j];
                        points[j] = exchange;
                    }
        }

        #endregion

        #region MESHMAKING
		
        protected override List<MeshPtr> MakeMeshes()
        {
            // Zero or one point yields no mesh, so Commit creates no entity.
            if (this.PointCount <= 1)
                return new List<MeshPtr>();

            List<Vector3> upper = new List<Vector3>();
            List<Vector3> lower = new List<Vector3>();
            bool[] order = new bool[points.Count - 1];

            Vector2 pos = this.points[0];
            // Example with thickness 2: p0 (0,0) and p1 (1,0) give the upper start (0,1) and, with
            // the direction reversed, the lower start (0,-1).
            Vector2 dir = this.GetOuterVector(ref pos, this.points[1] - this.points[0]);
            AddVertex(upper, ref dir);
            dir = this.GetOuterVector(ref pos, this.points[0] - this.points[1]);
            AddVertex(lower, ref dir);

            int i;
            for (i = 1; i < this.points.Count - 1; i++)
            {
                Vector2
                        p1 = this.points[i - 1],
                        p2 = this.points[i],
                        p3 = this.points[i + 1];
                // Offsets at both segment ends: o12 and o21o form the left edge of p1→p2, o21 and
                // o12o its right edge; o23 and o32o form the left edge of p2→p3, o32 and o23o its
                // right edge.
                Vector2
                        o12 = GetOuterVector(ref p1, p2 - p1),
                        o21 = GetOuterVector(ref p1, p1 - p2),
                        o21o = GetOuterVector(ref p2, p2 - p1),
                        o12o = GetOuterVector(ref p2, p1 - p2),
                        o23 = GetOuterVector(ref p2, p3 - p2),
                        o32 = GetOuterVector(ref p2, p2 - p3),
                        o32o = GetOuterVector(ref p3, p3 - p2),
                        o23o = GetOuterVector(ref p3, p2 - p3);

                Radian a1 = Mogre.Math.ATan2(p2.y - p1.y, p2.x - p1.x);
                Radian a2 = Mogre.Math.ATan2(p2.y - p3.y, p2.x - p3.x);

                // The sign gives the turn direction at p2. For p1 (0,0), p2 (1,0), p3 (1,-1), a
                // right turn, a1 = 0, a2 = π/2 and alpha = π/2 > 0. A left turn to (1,1) gives
                // -π/2, and a straight line gives 0.
                float alpha = ((a1.ValueRadians - a2.ValueRadians + Mogre.Math.TWO_PI) % Mogre.Math.TWO_PI - Mogre.Math.PI);  //um den Vorzeichen zu bestimmen
                if (alpha > 0)
                {
                    // Right turn: the lower (right) side is inside, so its two offset edges are
                    // cut at their crossing, while the outer upper side keeps both edge ends.
                    AddCornerSolo(lower, ref o21, ref o12o, ref o32, ref o23o);
                    AddCornerDuo(upper, ref o21o, ref o23);
                    // true means upper received two vertices at this corner.
                    order[i - 1] = true;
                }
                else
                {
                    // A left turn or straight line mirrors this. On a straight line the offset
                    // edges are collinear, no crossing is found and the shared end point is used,
                    // giving one vertex.
                    AddCornerSolo(upper, ref o12, ref o21o, ref o23, ref o32o);
                    AddCornerDuo(lower, ref o12o, ref o32);
                    order[i - 1] = false;
                }
            }

            pos = this.points[this.points.Count - 1];
            Vector2 outerLineVector = GetOuterVector(ref pos, this.points[this.points.Count - 1] - this.points[this.points.Count - 2]);
            AddVertex(upper, ref outerLineVector);
            outerLineVector = GetOuterVector(ref pos, this.points[this.points.Count - 2] - this.points[this.points.Count - 1]);
            AddVertex(lower, ref outerLineVector);

            MeshPtr resultPtr;
            try
            {
                // Each side has two end vertices plus one or two per interior corner, three per
                // corner in total: n points give 3n - 2 vertices, e.g. 7 for 3 points.
                uint vCount = (uint)(upper.Count + lower.Count);
                using (MeshBuilderHelper _mbh = new MeshBuilderHelper(GetName(0), ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME, false, 0, vCount))
                {
                    VertexElement size = _mbh.AddElement(VertexElementType.VET_FLOAT3, VertexElementSemantic.VES_POSITION);
                    _mbh.AddElement(VertexElementType.VET_FLOAT2, VertexElementSemantic.VES_TEXTURE_COORDINATES);
                    _mbh.CreateVertexBuffer(vCount, HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY);

                    //make the vertices
                    for (i = 0; i < upper.Count; i++)
                    {
                        _mbh.SetVertFloat((uint)i, 0u, upper[i].x, upper[i].y, upper[i].z);
                        // u advances by 1/(upper.Count - 1) per vertex on both sides; v tells the
                        // two sides apart.
                        _mbh.SetVertFloat((uint)i, size.Size, (float)i / (float)(upper.Count - 1), 0);             //0 .... oben,    1 .... unten
                    }
                    for (i = 0; i < lower.Count; i++)
                    {
                        _mbh.SetVertFloat((uint)(i + upper.Count), 0u, lower[i].x, lower[i].y, lower[i].z);
                        _mbh.SetVertFloat((uint)(i + upper.Count), size.Size, (float)i / (float)(upper.Count - 1), 1);             //0 .... oben,    1 .... unten
                    }


                    //make the indices
                    uint idxCount = vCount - 2;
                    // Counted in triangles, as CreatePlane passes 2 for its two. There are two per
                    // segment plus one per interior corner, 3n - 4 in total, so idxCount = vCount
                    // - 2.
                    ushort upIdx = 0, lowIdx = (ushort)upper.Count;

                    uint vertIdx = 0;

                    _mbh.CreateIndexBuffer(idxCount, HardwareIndexBuffer.IndexType.IT_16BIT, HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY);

                    for (int j = 0; j < points.Count - 1; j++)
                    {
                        // Arguments are evaluated left to right, so this emits (low, up+1, up) and
                        // leaves upIdx unchanged.
                        _mbh.SetIndex16bit(vertIdx++, lowIdx, ++upIdx, --upIdx);
                        // Emits (low, low+1, up+1) and advances both indices to the segment's far
                        // end.
                        _mbh.SetIndex16bit(vertIdx++, lowIdx, ++lowIdx, ++upIdx);
                        // Skips the joint after the last segment, where no corner follows.
                        if (vertIdx < idxCount - 1)
                        {
                            // The corner triangle fills the gap on the outer side and consumes the
                            // extra vertex on whichever side got two.
                            if (order[j])
                                _mbh.SetIndex16bit(vertIdx++, upIdx, lowIdx, ++upIdx);
                            else
                                _mbh.SetIndex16bit(vertIdx++, upIdx, lowIdx, ++lowIdx);
                        }
                    }

                    resultPtr = _mbh.Load(material.MaterialName);
                    // The bounds are accumulated from every vertex passed through AddVertex.
                    resultPtr._setBounds(new AxisAlignedBox(boundMin, boundMax));
                }
            }
            catch (Exception e)
            {
                Seltalia.Util.LogSystem.Logging.Error(e, "failed to create a LineChart");
                resultPtr = null;
            }
			
			List<MeshPtr> meshes = new List<MeshPtr>();
            meshes.Add(resultPtr);
					
            return meshes;
        }

        private Vector2 GetOuterVector(ref Vector2 pos, Vector2 dir)
        {
            dir.Normalise();
            // Offsets pos by half the thickness along the left normal (-dir.y, dir.x) of the
            // normalised direction.
            return new Vector2(pos.x - this.Thickness / 2 * dir.y, pos.y + this.Thickness / 2 * dir.x);
        }

        private void AddCornerDuo(List<Vector3> list, ref Vector2 corner1, ref Vector2 corner2)
        {
            AddVertex(list, ref corner1);
            AddVertex(list, ref corner2);
        }

        private void AddCornerSolo(List<Vector3> list, ref Vector2 start1, ref Vector2 end1, ref Vector2 start2, ref Vector2 end2)
        {
            Vector2 cutVertex = Vector2.ZERO;
            // If the edges do not cross, for instance when they are parallel, the end of the first
            // edge is used instead.
            if (this.LineSegmentIntersection(start1, end1, start2, end2, ref cutVertex))
                AddVertex(list, ref cutVertex);
            else
                AddVertex(list, ref end1);
        }

        private void AddVertex(List<Vector3> list, ref Vector2 vertex)
        {
            list.Add(new Vector3(vertex.x, vertex.y, 0));
            CheckBounding(ref vertex);
        }
		
        #endregion
		
        #region IN/OUT CALCULATION
		
        protected void CheckBounding(ref Vector2 vertex)
        {
            // Only ever widens the bounds.
            if (boundMin.x > vertex.x)
                boundMin.x = vertex.x;
            if (boundMin.y > vertex.y)
                boundMin.y = vertex.y;

            if (boundMax.x < vertex.x)
                boundMax.x = vertex.x;
            if (boundMax.y < vertex.y)
                boundMax.y = vertex.y;
        }

        private bool LineSegmentIntersection(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2, ref Vector2 outPoint)
        {
            // Degenerate segments and segments that share an endpoint report no intersection.
            if (start1 == end1 || start2 == end2)
                return false;
            if (start1 == start2 || start1 == end2 || end1 == start2 || end1 == end2)
                return false;

            //Translate start1 into the origin
            end1 -= start1;
            start2 -= start1;
            end2 -= start1;

            // Rotates segment 2 so that segment 1 lies on the positive x axis, from 0 to its
            // length.
            float length = end1.Length;
            float cos = end1.x / length;
            float sin = end1.y / length;
            float target;
            // Rotation by minus the angle of segment 1: x' = x cos + y sin, y' = y cos - x sin.
            target = start2.x * cos + start2.y * sin;
            start2.y = start2.y * cos - start2.x * sin;
            start2.x = target;
            target = end2.x * cos + end2.y * sin;
            end2.y = end2.y * cos - end2.x * sin;
            end2.x = target;

            //no intersection if both points are on the same side
            if ((start2.y < 0 && end2.y < 0) || (start2.y >= 0 && end2.y >= 0))
                return false;

            //find start of the collision
            float intersection = end2.x + (start2.x - end2.x) * end2.y / (end2.y - start2.y);

            //no intersection if the intersection point is not on the first segment
            if (intersection < 0 || intersection > length)
                return false;

            // Maps the crossing back into world space; start1 was never translated. Example:
            // segment 1 (0,0)-(2,0) and segment 2 (1,-1)-(1,1) give length 2, cos 1, sin 0, a
            // crossing at x = 1 and the result (1,0).
            outPoint.x = start1.x + intersection * cos;
            outPoint.y = start1.y + intersection * sin;

            return true;
        }
		
        #endregion
		
        #region BOUNDS
		
        public override float GetMaximumOverlap()
        {
            // Half the thickness, the distance of each ribbon edge from the polyline.
            return 0.5f * thickness;
        }
		
        #endregion

        #region UTIL
		
        public override void Dispose()
        {
            // Disposes the material wrapper this chart holds before the base removes the node,
            // entities and meshes.
            if(material != null)
                material.Dispose();
            material = null;
            base.Dispose();
        }

        #endregion
    }
}
