// Stand-in for the Mogre renderer (not the real library): 4D vector, computes for real.
using System;
namespace Mogre
{
    [Serializable]
    public partial struct Vector4
    {
        public float x, y, z, w;
        public static readonly Vector4 ZERO = new Vector4(0, 0, 0, 0);
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public Vector4(Vector3 v) { x = v.x; y = v.y; z = v.z; w = 1; }
        public float this[int i]
        {
            get { return i == 0 ? x : i == 1 ? y : i == 2 ? z : w; }
            set { if (i == 0) x = value; else if (i == 1) y = value; else if (i == 2) z = value; else w = value; }
        }
        public float DotProduct(Vector4 v) { return x * v.x + y * v.y + z * v.z + w * v.w; }
        public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
        public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
        public static Vector4 operator -(Vector4 a) { return new Vector4(-a.x, -a.y, -a.z, -a.w); }
        public static Vector4 operator *(Vector4 a, float s) { return new Vector4(a.x * s, a.y * s, a.z * s, a.w * s); }
        public static Vector4 operator *(float s, Vector4 a) { return a * s; }
        public static Vector4 operator *(Vector4 a, Vector4 b) { return new Vector4(a.x * b.x, a.y * b.y, a.z * b.z, a.w * b.w); }
        public static Vector4 operator /(Vector4 a, float s) { return new Vector4(a.x / s, a.y / s, a.z / s, a.w / s); }
        public static bool operator ==(Vector4 a, Vector4 b) { return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w; }
        public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector4 && this == (Vector4)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 5) ^ (z.GetHashCode() << 11) ^ (w.GetHashCode() << 17); }
        public override string ToString() { return string.Format("({0}, {1}, {2}, {3})", x, y, z, w); }
    }
}
