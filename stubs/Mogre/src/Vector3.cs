// Stand-in for the Mogre renderer (not the real library): 3D vector, computes for real.
using System;
namespace Mogre
{
    [Serializable]
    public partial struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 ZERO = new Vector3(0, 0, 0);
        public static readonly Vector3 UNIT_X = new Vector3(1, 0, 0);
        public static readonly Vector3 UNIT_Y = new Vector3(0, 1, 0);
        public static readonly Vector3 UNIT_Z = new Vector3(0, 0, 1);
        public static readonly Vector3 NEGATIVE_UNIT_X = new Vector3(-1, 0, 0);
        public static readonly Vector3 NEGATIVE_UNIT_Y = new Vector3(0, -1, 0);
        public static readonly Vector3 NEGATIVE_UNIT_Z = new Vector3(0, 0, -1);
        public static readonly Vector3 UNIT_SCALE = new Vector3(1, 1, 1);
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float s) { x = y = z = s; }
        public Vector3(float[] a) { x = a[0]; y = a[1]; z = a[2]; }
        public float this[int i]
        {
            get { return i == 0 ? x : i == 1 ? y : z; }
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }
        public float Length { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }
        public float SquaredLength { get { return x * x + y * y + z * z; } }
        public bool IsZeroLength { get { return SquaredLength < 1e-06f * 1e-06f; } }
        public Vector3 NormalisedCopy { get { Vector3 v = this; v.Normalise(); return v; } }
        public Vector3 Perpendicular
        {
            get
            {
                Vector3 p = CrossProduct(UNIT_X);
                if (p.SquaredLength < 1e-06f * 1e-06f) p = CrossProduct(UNIT_Y);
                p.Normalise();
                return p;
            }
        }
        public float Normalise()
        {
            float l = Length;
            if (l > 1e-08f) { float i = 1f / l; x *= i; y *= i; z *= i; }
            return l;
        }
        public float DotProduct(Vector3 v) { return x * v.x + y * v.y + z * v.z; }
        public float AbsDotProduct(Vector3 v) { return System.Math.Abs(x * v.x) + System.Math.Abs(y * v.y) + System.Math.Abs(z * v.z); }
        public Vector3 CrossProduct(Vector3 v) { return new Vector3(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x); }
        public float Distance(Vector3 v) { return (this - v).Length; }
        public float SquaredDistance(Vector3 v) { return (this - v).SquaredLength; }
        public Vector3 MidPoint(Vector3 v) { return new Vector3((x + v.x) * 0.5f, (y + v.y) * 0.5f, (z + v.z) * 0.5f); }
        public void MakeFloor(Vector3 v) { if (v.x < x) x = v.x; if (v.y < y) y = v.y; if (v.z < z) z = v.z; }
        public void MakeCeil(Vector3 v) { if (v.x > x) x = v.x; if (v.y > y) y = v.y; if (v.z > z) z = v.z; }
        public Quaternion GetRotationTo(Vector3 dest) { return GetRotationTo(dest, ZERO); }
        public Quaternion GetRotationTo(Vector3 dest, Vector3 fallbackAxis)
        {
            Vector3 v0 = this, v1 = dest;
            v0.Normalise(); v1.Normalise();
            float d = v0.DotProduct(v1);
            if (d >= 1f) return Quaternion.IDENTITY;
            if (d < 1e-6f - 1f)
            {
                if (fallbackAxis != ZERO) return new Quaternion(new Radian((float)System.Math.PI), fallbackAxis);
                Vector3 axis = UNIT_X.CrossProduct(this);
                if (axis.IsZeroLength) axis = UNIT_Y.CrossProduct(this);
                axis.Normalise();
                return new Quaternion(new Radian((float)System.Math.PI), axis);
            }
            float s = (float)System.Math.Sqrt((1 + d) * 2), invs = 1 / s;
            Vector3 c = v0.CrossProduct(v1);
            Quaternion q = new Quaternion(s * 0.5f, c.x * invs, c.y * invs, c.z * invs);
            q.Normalise();
            return q;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.x * s, a.y * s, a.z * s); }
        public static Vector3 operator *(float s, Vector3 a) { return new Vector3(a.x * s, a.y * s, a.z * s); }
        public static Vector3 operator /(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }
        public static Vector3 operator /(Vector3 a, float s) { float i = 1f / s; return new Vector3(a.x * i, a.y * i, a.z * i); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public static bool operator <(Vector3 a, Vector3 b) { return a.x < b.x && a.y < b.y && a.z < b.z; }
        public static bool operator >(Vector3 a, Vector3 b) { return a.x > b.x && a.y > b.y && a.z > b.z; }
        public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 7) ^ (z.GetHashCode() << 13); }
        public override string ToString() { return string.Format("({0}, {1}, {2})", x, y, z); }
    }
}
