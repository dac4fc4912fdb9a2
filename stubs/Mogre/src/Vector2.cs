// Stand-in for the Mogre renderer (not the real library): 2D vector, computes for real.
using System;
namespace Mogre
{
    [Serializable]
    public partial struct Vector2
    {
        public float x, y;
        public static readonly Vector2 ZERO = new Vector2(0, 0);
        public static readonly Vector2 UNIT_X = new Vector2(1, 0);
        public static readonly Vector2 UNIT_Y = new Vector2(0, 1);
        public static readonly Vector2 NEGATIVE_UNIT_X = new Vector2(-1, 0);
        public static readonly Vector2 NEGATIVE_UNIT_Y = new Vector2(0, -1);
        public static readonly Vector2 UNIT_SCALE = new Vector2(1, 1);
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public Vector2(float s) { x = y = s; }
        public float this[int i] { get { return i == 0 ? x : y; } set { if (i == 0) x = value; else y = value; } }
        public float Length { get { return (float)System.Math.Sqrt(x * x + y * y); } }
        public float SquaredLength { get { return x * x + y * y; } }
        public bool IsZeroLength { get { return SquaredLength < 1e-12f; } }
        public Vector2 NormalisedCopy { get { Vector2 v = this; v.Normalise(); return v; } }
        public Vector2 Perpendicular { get { return new Vector2(-y, x); } }
        public float Normalise()
        {
            float l = Length;
            if (l > 1e-08f) { x /= l; y /= l; }
            return l;
        }
        public float DotProduct(Vector2 v) { return x * v.x + y * v.y; }
        public float CrossProduct(Vector2 v) { return x * v.y - y * v.x; }
        public float Distance(Vector2 v) { return (this - v).Length; }
        public float SquaredDistance(Vector2 v) { return (this - v).SquaredLength; }
        public Vector2 MidPoint(Vector2 v) { return new Vector2((x + v.x) * 0.5f, (y + v.y) * 0.5f); }
        public void MakeFloor(Vector2 v) { if (v.x < x) x = v.x; if (v.y < y) y = v.y; }
        public void MakeCeil(Vector2 v) { if (v.x > x) x = v.x; if (v.y > y) y = v.y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.x * s, a.y * s); }
        public static Vector2 operator *(float s, Vector2 a) { return new Vector2(a.x * s, a.y * s); }
        public static Vector2 operator /(Vector2 a, Vector2 b) { return new Vector2(a.x / b.x, a.y / b.y); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.x / s, a.y / s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 7); }
        public override string ToString() { return string.Format("({0}, {1})", x, y); }
    }
}
