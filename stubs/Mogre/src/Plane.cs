// Stand-in for the Mogre renderer (not the real library): plane n.p + d = 0, computes for real.
using System;
namespace Mogre
{
    [Serializable]
    public partial struct Plane
    {
        public enum Side { NO_SIDE, POSITIVE_SIDE, NEGATIVE_SIDE, BOTH_SIDE }
        public Vector3 normal;
        public float d;
        public Plane(Vector3 normal, float constant) { this.normal = normal; d = -constant; }
        public Plane(float a, float b, float c, float d) { normal = new Vector3(a, b, c); this.d = d; }
        public Plane(Vector3 normal, Vector3 point) { this.normal = normal; d = -normal.DotProduct(point); }
        public Plane(Vector3 p0, Vector3 p1, Vector3 p2) { normal = Vector3.ZERO; d = 0; Redefine(p0, p1, p2); }
        public void Redefine(Vector3 p0, Vector3 p1, Vector3 p2)
        {
            normal = (p1 - p0).CrossProduct(p2 - p0);
            normal.Normalise();
            d = -normal.DotProduct(p0);
        }
        public void Redefine(Vector3 n, Vector3 p) { normal = n; d = -n.DotProduct(p); }
        public float GetDistance(Vector3 p) { return normal.DotProduct(p) + d; }
        public float Normalise() { float l = normal.Length; if (l > 1e-08f) { normal /= l; d /= l; } return l; }
        public static bool operator ==(Plane a, Plane b) { return a.normal == b.normal && a.d == b.d; }
        public static bool operator !=(Plane a, Plane b) { return !(a == b); }
        public override bool Equals(object o) { return o is Plane && this == (Plane)o; }
        public override int GetHashCode() { return normal.GetHashCode() ^ d.GetHashCode(); }
    }
}
