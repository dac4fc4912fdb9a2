// Stand-in for the Mogre renderer (not the real library): 4x4 affine/projective matrix, computes for real.
using System;
namespace Mogre
{
    [Serializable]
    public partial class Matrix4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
        public static Matrix4 IDENTITY { get { return new Matrix4(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1); } }
        public static Matrix4 ZERO { get { return new Matrix4(); } }
        public Matrix4() { }
        public Matrix4(float a00, float a01, float a02, float a03, float a10, float a11, float a12, float a13, float a20, float a21, float a22, float a23, float a30, float a31, float a32, float a33)
        {
            m00 = a00; m01 = a01; m02 = a02; m03 = a03; m10 = a10; m11 = a11; m12 = a12; m13 = a13;
            m20 = a20; m21 = a21; m22 = a22; m23 = a23; m30 = a30; m31 = a31; m32 = a32; m33 = a33;
        }
        public Matrix4(Matrix3 m) : this(m.m00, m.m01, m.m02, 0, m.m10, m.m11, m.m12, 0, m.m20, m.m21, m.m22, 0, 0, 0, 0, 1) { }
        public Matrix4(Quaternion q) : this(q.ToRotationMatrix()) { }
        public float this[int r, int c]
        {
            get
            {
                switch (r * 4 + c)
                {
                    case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
                    case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
                    case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
                    case 12: return m30; case 13: return m31; case 14: return m32; default: return m33;
                }
            }
            set
            {
                switch (r * 4 + c)
                {
                    case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
                    case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
                    case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
                    case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; default: m33 = value; break;
                }
            }
        }
        public Matrix4 Clone() { return (Matrix4)MemberwiseClone(); }
        public Vector3 GetTrans() { return new Vector3(m03, m13, m23); }
        public void SetTrans(Vector3 v) { m03 = v.x; m13 = v.y; m23 = v.z; }
        public Vector3 GetScale() { return new Vector3(new Vector3(m00, m10, m20).Length, new Vector3(m01, m11, m21).Length, new Vector3(m02, m12, m22).Length); }
        public void SetScale(Vector3 v) { m00 = v.x; m11 = v.y; m22 = v.z; }
        public Matrix3 Extract3x3Matrix() { return new Matrix3(m00, m01, m02, m10, m11, m12, m20, m21, m22); }
        void Copy(Matrix4 o) { for (int i = 0; i < 16; i++) this[i / 4, i % 4] = o[i / 4, i % 4]; }
        public void MakeTransform(Vector3 position, Vector3 scale, Quaternion orientation)
        {
            Matrix3 r = orientation.ToRotationMatrix();
            Copy(IDENTITY);
            for (int i = 0; i < 3; i++) { this[i, 0] = r[i, 0] * scale.x; this[i, 1] = r[i, 1] * scale.y; this[i, 2] = r[i, 2] * scale.z; }
            SetTrans(position);
        }
        public Matrix4 Transpose()
        {
            Matrix4 r = new Matrix4();
            for (int i = 0; i < 16; i++) r[i % 4, i / 4] = this[i / 4, i % 4];
            return r;
        }
        public float Determinant()
        {
            float[,] a = new float[4, 4];
            for (int i = 0; i < 16; i++) a[i / 4, i % 4] = this[i / 4, i % 4];
            return Det(a, 4);
        }
        static float Det(float[,] a, int n)
        {
            if (n == 1) return a[0, 0];
            float d = 0;
            for (int c = 0; c < n; c++)
            {
                float[,] s = new float[n - 1, n - 1];
                for (int i = 1; i < n; i++) for (int j = 0, k = 0; j < n; j++) if (j != c) s[i - 1, k++] = a[i, j];
                d += ((c & 1) == 0 ? 1 : -1) * a[0, c] * Det(s, n - 1);
            }
            return d;
        }
        public Matrix4 Inverse()
        {
            float[,] a = new float[4, 8];
            for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; a[i, 4 + i] = 1; }
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[p, c])) p = r;
                if (System.Math.Abs(a[p, c]) < 1e-12f) return ZERO;
                for (int j = 0; j < 8; j++) { float t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; }
                float inv = 1f / a[c, c];
                for (int j = 0; j < 8; j++) a[c, j] *= inv;
                for (int r = 0; r < 4; r++) if (r != c) { float f = a[r, c]; for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j]; }
            }
            Matrix4 m = new Matrix4();
            for (int i = 0; i < 16; i++) m[i / 4, i % 4] = a[i / 4, 4 + i % 4];
            return m;
        }
        public Vector3 TransformAffine(Vector3 v) { return this * v; }
        public static Matrix4 operator *(Matrix4 a, Matrix4 b)
        {
            Matrix4 r = new Matrix4();
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }
        public static Vector3 operator *(Matrix4 m, Vector3 v)
        {
            float w = 1f / (m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33);
            return new Vector3((m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03) * w, (m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13) * w, (m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23) * w);
        }
        public static Vector4 operator *(Matrix4 m, Vector4 v)
        {
            return new Vector4(m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w, m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
                m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w, m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
        }
        public static Matrix4 operator *(Matrix4 m, float s) { Matrix4 r = m.Clone(); for (int i = 0; i < 16; i++) r[i / 4, i % 4] *= s; return r; }
        public static Matrix4 operator +(Matrix4 a, Matrix4 b) { Matrix4 r = a.Clone(); for (int i = 0; i < 16; i++) r[i / 4, i % 4] += b[i / 4, i % 4]; return r; }
        public static Matrix4 operator -(Matrix4 a, Matrix4 b) { Matrix4 r = a.Clone(); for (int i = 0; i < 16; i++) r[i / 4, i % 4] -= b[i / 4, i % 4]; return r; }
        public static Plane operator *(Matrix4 m, Plane p)
        {
            Matrix4 it = m.Inverse().Transpose();
            Vector4 v = it * new Vector4(p.normal.x, p.normal.y, p.normal.z, p.d);
            Plane r = new Plane(new Vector3(v.x, v.y, v.z), 0);
            float l = r.normal.Normalise();
            r.d = v.w / l;
            return r;
        }
        public static bool operator ==(Matrix4 a, Matrix4 b)
        {
            if (ReferenceEquals(a, b)) return true;
            if ((object)a == null || (object)b == null) return false;
            for (int i = 0; i < 16; i++) if (a[i / 4, i % 4] != b[i / 4, i % 4]) return false;
            return true;
        }
        public static bool operator !=(Matrix4 a, Matrix4 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Matrix4 && this == (Matrix4)o; }
        public override int GetHashCode() { return m00.GetHashCode() ^ m11.GetHashCode() ^ m22.GetHashCode() ^ m03.GetHashCode(); }
    }
}
