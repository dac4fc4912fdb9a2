// Stand-in for the Mogre renderer (not the real library): math helpers, compute for real.
using System;
namespace Mogre
{
    public partial class Math
    {
        public const float PI = (float)System.Math.PI;
        public const float TWO_PI = (float)(2 * System.Math.PI);
        public const float HALF_PI = (float)(0.5 * System.Math.PI);
        public const float fDeg2Rad = (float)(System.Math.PI / 180.0);
        public const float fRad2Deg = (float)(180.0 / System.Math.PI);
        static readonly System.Random rnd = new System.Random();
        public static float Abs(float v) { return System.Math.Abs(v); }
        public static Radian Abs(Radian v) { return new Radian(System.Math.Abs(v.ValueRadians)); }
        public static Degree Abs(Degree v) { return new Degree(System.Math.Abs(v.ValueDegrees)); }
        public static Radian ACos(float v) { return new Radian(v >= 1 ? 0f : v <= -1 ? PI : (float)System.Math.Acos(v)); }
        public static Radian ATan2(float y, float x) { return new Radian((float)System.Math.Atan2(y, x)); }
        public static float Cos(Radian r) { return (float)System.Math.Cos(r.ValueRadians); }
        public static float Cos(float r) { return (float)System.Math.Cos(r); }
        public static float Sin(Radian r) { return (float)System.Math.Sin(r.ValueRadians); }
        public static float Sin(float r) { return (float)System.Math.Sin(r); }
        public static float Tan(Radian r) { return (float)System.Math.Tan(r.ValueRadians); }
        public static float Tan(float r) { return (float)System.Math.Tan(r); }
        public static float Sqr(float v) { return v * v; }
        public static float Sqrt(float v) { return (float)System.Math.Sqrt(v); }
        public static Radian Sqrt(Radian v) { return new Radian((float)System.Math.Sqrt(v.ValueRadians)); }
        public static float Exp(float v) { return (float)System.Math.Exp(v); }
        public static float Log(float v) { return (float)System.Math.Log(v); }
        public static float Pow(float b, float e) { return (float)System.Math.Pow(b, e); }
        public static float Floor(float v) { return (float)System.Math.Floor(v); }
        public static float Ceil(float v) { return (float)System.Math.Ceiling(v); }
        public static int ICeil(float v) { return (int)System.Math.Ceiling(v); }
        public static float Sign(float v) { return System.Math.Sign(v); }
        public static float UnitRandom() { lock (rnd) return (float)rnd.NextDouble(); }
        public static float SymmetricRandom() { return 2f * UnitRandom() - 1f; }
        public static bool RealEqual(float a, float b, float tolerance = 1.192092896e-07f) { return System.Math.Abs(b - a) <= tolerance; }
        public static float Clamp(float v, float lo, float hi) { return v < lo ? lo : v > hi ? hi : v; }
        public static bool PointInTri2D(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
        {
            Vector2 v1, v2; float dot0, dot1, dot2; bool zero0, zero1, zero2;
            v1 = b - a; v2 = p - a;
            dot0 = v1.CrossProduct(v2); zero0 = RealEqual(dot0, 0.0f, 1e-3f);
            v1 = c - b; v2 = p - b;
            dot1 = v1.CrossProduct(v2); zero1 = RealEqual(dot1, 0.0f, 1e-3f);
            if (!zero0 && !zero1 && Sign(dot0) != Sign(dot1)) return false;
            v1 = a - c; v2 = p - c;
            dot2 = v1.CrossProduct(v2); zero2 = RealEqual(dot2, 0.0f, 1e-3f);
            if ((!zero0 && !zero2 && Sign(dot0) != Sign(dot2)) || (!zero1 && !zero2 && Sign(dot1) != Sign(dot2))) return false;
            return true;
        }
        public static Pair<bool, float> Intersects(Ray ray, Plane plane)
        {
            float denom = plane.normal.DotProduct(ray.Direction);
            if (System.Math.Abs(denom) < 1.192092896e-07f) return new Pair<bool, float>(false, 0);
            float nom = plane.normal.DotProduct(ray.Origin) + plane.d, t = -(nom / denom);
            return new Pair<bool, float>(t >= 0, t);
        }
        public static Pair<bool, float> Intersects(Ray ray, Sphere s, bool discardInside = true)
        {
            Vector3 o = ray.Origin - s.Center, d = ray.Direction;
            if (o.SquaredLength <= s.Radius * s.Radius && discardInside) return new Pair<bool, float>(true, 0);
            float a = d.DotProduct(d), b = 2 * o.DotProduct(d), c = o.DotProduct(o) - s.Radius * s.Radius, disc = b * b - 4 * a * c;
            if (disc < 0) return new Pair<bool, float>(false, 0);
            float t = (-b - (float)System.Math.Sqrt(disc)) / (2 * a);
            if (t < 0) t = (-b + (float)System.Math.Sqrt(disc)) / (2 * a);
            return new Pair<bool, float>(true, t);
        }
        public static Pair<bool, float> Intersects(Ray ray, AxisAlignedBox box)
        {
            if (box.IsNull) return new Pair<bool, float>(false, 0);
            if (box.IsInfinite) return new Pair<bool, float>(true, 0);
            Vector3 o = ray.Origin, d = ray.Direction, mn = box.Minimum, mx = box.Maximum;
            if (box.Intersects(o)) return new Pair<bool, float>(true, 0);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(d[i]) < 1e-12f) { if (o[i] < mn[i] || o[i] > mx[i]) return new Pair<bool, float>(false, 0); continue; }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = System.Math.Max(tmin, t1); tmax = System.Math.Min(tmax, t2);
                if (tmin > tmax) return new Pair<bool, float>(false, 0);
            }
            if (tmax < 0) return new Pair<bool, float>(false, 0);
            return new Pair<bool, float>(true, tmin < 0 ? 0 : tmin);
        }
        public static Pair<bool, float> Intersects(Ray ray, Vector3 a, Vector3 b, Vector3 c, bool positiveSide = true, bool negativeSide = true)
        {
            Vector3 e1 = b - a, e2 = c - a, p = ray.Direction.CrossProduct(e2);
            float det = e1.DotProduct(p);
            if ((det > 0 && !positiveSide) || (det < 0 && !negativeSide) || System.Math.Abs(det) < 1e-12f) return new Pair<bool, float>(false, 0);
            float inv = 1f / det;
            Vector3 s = ray.Origin - a;
            float u = s.DotProduct(p) * inv;
            if (u < 0 || u > 1) return new Pair<bool, float>(false, 0);
            Vector3 q = s.CrossProduct(e1);
            float v = ray.Direction.DotProduct(q) * inv;
            if (v < 0 || u + v > 1) return new Pair<bool, float>(false, 0);
            float t = e2.DotProduct(q) * inv;
            return new Pair<bool, float>(t >= 0, t);
        }
        public static bool Intersects(Sphere s, AxisAlignedBox box)
        {
            if (box.IsNull) return false;
            if (box.IsInfinite) return true;
            Vector3 c = s.Center, mn = box.Minimum, mx = box.Maximum;
            float d = 0;
            for (int i = 0; i < 3; i++)
            {
                if (c[i] < mn[i]) d += Sqr(c[i] - mn[i]);
                else if (c[i] > mx[i]) d += Sqr(c[i] - mx[i]);
            }
            return d <= s.Radius * s.Radius;
        }
        public static bool Intersects(Plane p, AxisAlignedBox box) { return box.Intersects(p); }
        public static bool Intersects(Sphere s, Plane p) { return System.Math.Abs(p.GetDistance(s.Center)) <= s.Radius; }
    }
}
