// Stand-in for the Mogre renderer (not the real library): angle in degrees.
using System;
namespace Mogre
{
    [Serializable]
    public partial struct Degree : IComparable<Degree>
    {
        float d;
        public Degree(float d) { this.d = d; }
        public Degree(Radian r) { d = r.ValueDegrees; }
        public Degree(int d) { this.d = d; }
        public float ValueDegrees { get { return d; } }
        public float ValueRadians { get { return d * Math.fDeg2Rad; } }
        /// <summary>
        /// Always gives degrees in this stub, while Ogre converts to the angle unit set on Math,
        /// which is degrees only by default.
        /// </summary>
        public float ValueAngleUnits { get { return d; } }
        public static implicit operator Degree(float v) { return new Degree(v); }
        public static implicit operator float(Degree v) { return v.d; }
        public static implicit operator Degree(Radian r) { return new Degree(r.ValueDegrees); }
        public static Degree operator +(Degree a, Degree b) { return new Degree(a.d + b.d); }
        public static Degree operator -(Degree a, Degree b) { return new Degree(a.d - b.d); }
        public static Degree operator -(Degree a) { return new Degree(-a.d); }
        public static Degree operator *(Degree a, float f) { return new Degree(a.d * f); }
        public static Degree operator *(float f, Degree a) { return new Degree(a.d * f); }
        public static Degree operator /(Degree a, float f) { return new Degree(a.d / f); }
        public static bool operator <(Degree a, Degree b) { return a.d < b.d; }
        public static bool operator >(Degree a, Degree b) { return a.d > b.d; }
        public static bool operator <=(Degree a, Degree b) { return a.d <= b.d; }
        public static bool operator >=(Degree a, Degree b) { return a.d >= b.d; }
        public static bool operator ==(Degree a, Degree b) { return a.d == b.d; }
        public static bool operator !=(Degree a, Degree b) { return a.d != b.d; }
        public int CompareTo(Degree o) { return d.CompareTo(o.d); }
        public override bool Equals(object o) { return o is Degree && ((Degree)o).d == d; }
        public override int GetHashCode() { return d.GetHashCode(); }
        public override string ToString() { return d.ToString(); }
    }
}
