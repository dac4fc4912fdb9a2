// Stand-in for the Mogre renderer (not the real library): axis-aligned box (null, finite or infinite), computes for real.
using System;
namespace Mogre
{
    [Serializable]
    public partial class AxisAlignedBox
    {
        public enum Extent { EXTENT_NULL, EXTENT_FINITE, EXTENT_INFINITE }
        public enum CornerEnum { FAR_LEFT_BOTTOM = 0, FAR_LEFT_TOP = 1, FAR_RIGHT_TOP = 2, FAR_RIGHT_BOTTOM = 3, NEAR_RIGHT_BOTTOM = 7, NEAR_LEFT_BOTTOM = 6, NEAR_LEFT_TOP = 5, NEAR_RIGHT_TOP = 4 }
        Vector3 min = new Vector3(-0.5f), max = new Vector3(0.5f);
        Extent extent = Extent.EXTENT_NULL;
        public AxisAlignedBox() { }
        public AxisAlignedBox(Extent e) { extent = e; }
        public AxisAlignedBox(Vector3 min, Vector3 max) { SetExtents(min, max); }
        public AxisAlignedBox(float mx, float my, float mz, float Mx, float My, float Mz) { SetExtents(new Vector3(mx, my, mz), new Vector3(Mx, My, Mz)); }
        public AxisAlignedBox(AxisAlignedBox o) { min = o.min; max = o.max; extent = o.extent; }
        public Vector3 Minimum { get { return min; } set { extent = Extent.EXTENT_FINITE; min = value; } }
        public Vector3 Maximum { get { return max; } set { extent = Extent.EXTENT_FINITE; max = value; } }
        public bool IsNull { get { return extent == Extent.EXTENT_NULL; } }
        public bool IsFinite { get { return extent == Extent.EXTENT_FINITE; } }
        public bool IsInfinite { get { return extent == Extent.EXTENT_INFINITE; } }
        public void SetNull() { extent = Extent.EXTENT_NULL; }
        public void SetExtents(Vector3 mn, Vector3 mx) { extent = Extent.EXTENT_FINITE; min = mn; max = mx; }
        public Vector3 Center { get { return (min + max) * 0.5f; } }
        /// <summary>
        /// A null or infinite box reports a zero size here, so HalfSize and Volume are zero too;
        /// Ogre gives an infinite vector, and an infinite volume, for an infinite box.
        /// </summary>
        public Vector3 Size { get { return extent == Extent.EXTENT_FINITE ? max - min : Vector3.ZERO; } }
        public Vector3 HalfSize { get { return Size * 0.5f; } }
        public float Volume { get { Vector3 s = Size; return s.x * s.y * s.z; } }
        public Vector3 GetCorner(CornerEnum c)
        {
            switch (c)
            {
                case CornerEnum.FAR_LEFT_BOTTOM: return min;
                case CornerEnum.FAR_LEFT_TOP: return new Vector3(min.x, max.y, min.z);
                case CornerEnum.FAR_RIGHT_TOP: return new Vector3(max.x, max.y, min.z);
                case CornerEnum.FAR_RIGHT_BOTTOM: return new Vector3(max.x, min.y, min.z);
                case CornerEnum.NEAR_RIGHT_BOTTOM: return new Vector3(max.x, min.y, max.z);
                case CornerEnum.NEAR_LEFT_BOTTOM: return new Vector3(min.x, min.y, max.z);
                case CornerEnum.NEAR_LEFT_TOP: return new Vector3(min.x, max.y, max.z);
                default: return max;
            }
        }
        public Vector3[] GetAllCorners()
        {
            var r = new Vector3[8];
            for (int i = 0; i < 8; i++) r[i] = GetCorner((CornerEnum)i);
            return r;
        }
        public void Merge(Vector3 p)
        {
            if (extent == Extent.EXTENT_NULL) SetExtents(p, p);
            else if (extent == Extent.EXTENT_FINITE) { max.MakeCeil(p); min.MakeFloor(p); }
        }
        public void Merge(AxisAlignedBox b)
        {
            if (b.IsNull || IsInfinite) return;
            if (b.IsInfinite) { extent = Extent.EXTENT_INFINITE; return; }
            if (IsNull) { SetExtents(b.min, b.max); return; }
            min.MakeFloor(b.min); max.MakeCeil(b.max);
        }
        public void Scale(Vector3 s) { if (IsFinite) SetExtents(min * s, max * s); }
        public void Transform(Matrix4 m)
        {
            if (!IsFinite) return;
            var cs = GetAllCorners();
            SetNull();
            foreach (var c in cs) Merge(m * c);
        }
        public void TransformAffine(Matrix4 m) { Transform(m); }
        public bool Intersects(AxisAlignedBox b)
        {
            if (IsNull || b.IsNull) return false;
            if (IsInfinite || b.IsInfinite) return true;
            return !(max.x < b.min.x || max.y < b.min.y || max.z < b.min.z || min.x > b.max.x || min.y > b.max.y || min.z > b.max.z);
        }
        public bool Intersects(Vector3 v)
        {
            if (IsNull) return false;
            if (IsInfinite) return true;
            return v.x >= min.x && v.x <= max.x && v.y >= min.y && v.y <= max.y && v.z >= min.z && v.z <= max.z;
        }
        public bool Intersects(Sphere s) { return Math.Intersects(s, this); }
        public bool Intersects(Plane p)
        {
            if (IsNull) return false;
            if (IsInfinite) return true;
            Vector3 h = HalfSize;
            float dist = p.GetDistance(Center), maxAbs = p.normal.AbsDotProduct(h);
            return System.Math.Abs(dist) <= maxAbs;
        }
        public bool Contains(Vector3 v) { return Intersects(v); }
        public bool Contains(AxisAlignedBox b)
        {
            if (b.IsNull || IsInfinite) return true;
            if (IsNull || b.IsInfinite) return false;
            return min.x <= b.min.x && min.y <= b.min.y && min.z <= b.min.z && b.max.x <= max.x && b.max.y <= max.y && b.max.z <= max.z;
        }
        public override string ToString() { return IsNull ? "AABB(null)" : IsInfinite ? "AABB(infinite)" : "AABB(min=" + min + ", max=" + max + ")"; }
    }
}
