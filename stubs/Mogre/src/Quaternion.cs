// Stand-in for the Mogre renderer (not the real library): rotation quaternion, computes for real.
using System;
namespace Mogre
{
    [Serializable]
    public partial struct Quaternion
    {
        public float w, x, y, z;
        public static readonly Quaternion IDENTITY = new Quaternion(1, 0, 0, 0);
        public static readonly Quaternion ZERO = new Quaternion(0, 0, 0, 0);
        public Quaternion(float w, float x, float y, float z) { this.w = w; this.x = x; this.y = y; this.z = z; }
        public Quaternion(Radian angle, Vector3 axis) { w = x = y = z = 0; FromAngleAxis(angle, axis); }
        public Quaternion(float[] wxyz) { w = wxyz[0]; x = wxyz[1]; y = wxyz[2]; z = wxyz[3]; }
        public Quaternion(Matrix3 rot) { w = x = y = z = 0; FromRotationMatrix(rot); }
        public Quaternion(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis) { w = x = y = z = 0; FromAxes(xAxis, yAxis, zAxis); }
        public void FromAngleAxis(Radian angle, Vector3 axis)
        {
            float h = 0.5f * angle.ValueRadians, s = (float)System.Math.Sin(h);
            w = (float)System.Math.Cos(h); x = s * axis.x; y = s * axis.y; z = s * axis.z;
        }
        public void ToAngleAxis(out Radian angle, out Vector3 axis)
        {
            float sq = x * x + y * y + z * z;
            if (sq > 0)
            {
                angle = new Radian(2f * (float)System.Math.Acos(System.Math.Max(-1f, System.Math.Min(1f, w))));
                float inv = 1f / (float)System.Math.Sqrt(sq);
                axis = new Vector3(x * inv, y * inv, z * inv);
            }
            else { angle = new Radian(0); axis = Vector3.UNIT_X; }
        }
        public void ToAngleAxis(out Degree angle, out Vector3 axis) { Radian r; ToAngleAxis(out r, out axis); angle = new Degree(r); }
        public void FromRotationMatrix(Matrix3 m)
        {
            float trace = m[0, 0] + m[1, 1] + m[2, 2];
            if (trace > 0)
            {
                float root = (float)System.Math.Sqrt(trace + 1f);
                w = 0.5f * root; root = 0.5f / root;
                x = (m[2, 1] - m[1, 2]) * root; y = (m[0, 2] - m[2, 0]) * root; z = (m[1, 0] - m[0, 1]) * root;
            }
            else
            {
                int[] next = { 1, 2, 0 };
                int i = 0;
                if (m[1, 1] > m[0, 0]) i = 1;
                if (m[2, 2] > m[i, i]) i = 2;
                int j = next[i], k = next[j];
                float root = (float)System.Math.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1f);
                float[] q = new float[3];
                q[i] = 0.5f * root; root = 0.5f / root;
                w = (m[k, j] - m[j, k]) * root;
                q[j] = (m[j, i] + m[i, j]) * root;
                q[k] = (m[k, i] + m[i, k]) * root;
                x = q[0]; y = q[1]; z = q[2];
            }
        }
        public void ToRotationMatrix(out Matrix3 m)
        {
            float tx = x + x, ty = y + y, tz = z + z, twx = tx * w, twy = ty * w, twz = tz * w, txx = tx * x, txy = ty * x, txz = tz * x, tyy = ty * y, tyz = tz * y, tzz = tz * z;
            m = new Matrix3(1f - (tyy + tzz), txy - twz, txz + twy, txy + twz, 1f - (txx + tzz), tyz - twx, txz - twy, tyz + twx, 1f - (txx + tyy));
        }
        public Matrix3 ToRotationMatrix() { Matrix3 m; ToRotationMatrix(out m); return m; }
        public void FromAxes(Vector3 xa, Vector3 ya, Vector3 za)
        {
            Matrix3 m = new Matrix3(xa.x, ya.x, za.x, xa.y, ya.y, za.y, xa.z, ya.z, za.z);
            FromRotationMatrix(m);
        }
        public Vector3 ZAxis { get { float tx = 2 * x, ty = 2 * y, tz = 2 * z; return new Vector3(tz * x + ty * w, tz * y - tx * w, 1f - (tx * x + ty * y)); } }
        public Radian Roll { get { return new Radian((float)System.Math.Atan2(2 * (x * y + w * z), w * w + x * x - y * y - z * z)); } }
        public Radian Pitch { get { return new Radian((float)System.Math.Atan2(2 * (y * z + w * x), w * w - x * x - y * y + z * z)); } }
        public Radian Yaw { get { return new Radian((float)System.Math.Asin(System.Math.Max(-1f, System.Math.Min(1f, -2 * (x * z - w * y))))); } }
        public float Norm { get { return w * w + x * x + y * y + z * z; } }
        public float Dot(Quaternion q) { return w * q.w + x * q.x + y * q.y + z * q.z; }
        public float Normalise()
        {
            float len = Norm, f = 1f / (float)System.Math.Sqrt(len);
            w *= f; x *= f; y *= f; z *= f;
            return len;
        }
        public Quaternion Inverse()
        {
            float n = Norm;
            if (n > 0) { float i = 1f / n; return new Quaternion(w * i, -x * i, -y * i, -z * i); }
            return ZERO;
        }
        public Quaternion UnitInverse() { return new Quaternion(w, -x, -y, -z); }
        public bool Equals(Quaternion q, Radian tolerance)
        {
            float c = Dot(q);
            float a = (float)System.Math.Acos(System.Math.Max(-1f, System.Math.Min(1f, c)));
            return System.Math.Abs(a) <= tolerance.ValueRadians || System.Math.Abs(a - System.Math.PI) <= tolerance.ValueRadians;
        }
        public static Quaternion Slerp(float t, Quaternion p, Quaternion q, bool shortestPath = false)
        {
            float c = p.Dot(q);
            Quaternion t2;
            if (c < 0 && shortestPath) { c = -c; t2 = -q; } else t2 = q;
            if (System.Math.Abs(c) < 1 - 1e-03f)
            {
                float s = (float)System.Math.Sqrt(1 - c * c), a = (float)System.Math.Atan2(s, c), inv = 1f / s;
                float c0 = (float)System.Math.Sin((1 - t) * a) * inv, c1 = (float)System.Math.Sin(t * a) * inv;
                return c0 * p + c1 * t2;
            }
            Quaternion r = (1f - t) * p + t * t2;
            r.Normalise();
            return r;
        }
        public static Quaternion Nlerp(float t, Quaternion p, Quaternion q, bool shortestPath = false)
        {
            float c = p.Dot(q);
            Quaternion r = (c < 0 && shortestPath) ? p + t * ((-q) - p) : p + t * (q - p);
            r.Normalise();
            return r;
        }
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z, a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z, a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x);
        }
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 qv = new Vector3(q.x, q.y, q.z);
            Vector3 uv = qv.CrossProduct(v), uuv = qv.CrossProduct(uv);
            uv *= 2f * q.w; uuv *= 2f;
            return v + uv + uuv;
        }
        public static Quaternion operator *(Quaternion q, float s) { return new Quaternion(q.w * s, q.x * s, q.y * s, q.z * s); }
        public static Quaternion operator *(float s, Quaternion q) { return q * s; }
        public static Quaternion operator +(Quaternion a, Quaternion b) { return new Quaternion(a.w + b.w, a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Quaternion operator -(Quaternion a, Quaternion b) { return new Quaternion(a.w - b.w, a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Quaternion operator -(Quaternion a) { return new Quaternion(-a.w, -a.x, -a.y, -a.z); }
        public static bool operator ==(Quaternion a, Quaternion b) { return a.w == b.w && a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
        public override bool Equals(object o) { return o is Quaternion && this == (Quaternion)o; }
        public override int GetHashCode() { return w.GetHashCode() ^ (x.GetHashCode() << 5) ^ (y.GetHashCode() << 11) ^ (z.GetHashCode() << 17); }
        public override string ToString() { return string.Format("({0}, {1}, {2}, {3})", w, x, y, z); }
    }
}
