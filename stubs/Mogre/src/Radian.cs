// Stand-in for the Mogre renderer (not the real library): angle in radians.
using System;
namespace Mogre
{
    [Serializable]
    public partial struct Radian : IComparable<Radian>
    {
        float r;
        public Radian(float r) { this.r = r; }
        public Radian(Degree d) { r = d.ValueRadians; }
        public Radian(int r) { this.r = r; }
        public float ValueRadians { get { return r; } }
        public float ValueDegrees { get { return r * Math.fRad2Deg; } }
        /// <summary>
        /// Always degrees in this stub. Ogre converts through the angle unit set on its Math class,
        /// which is degrees only by default.
        /// </summary>
        public float ValueAngleUnits { get { return ValueDegrees; } }
        public static implicit operator Radian(float v) { return new Radian(v); }
        public static implicit operator float(Radian v) { return v.r; }
        public static implicit operator Radian(Degree d) { return new Radian(d.ValueRadians); }
        public static Radian operator +(Radian a, Radian b) { return new Radian(a.r + b.r); }
        public static Radian operator +(Radian a, Degree b) { return new Radian(a.r + b.ValueRadians); }
        public static Radian operator -(Radian a, Radian b) { return new Radian(a.r - b.r); }
        public static Radian operator -(Radian a, Degree b) { return new Radian(a.r - b.ValueRadians); }
        public static Radian operator -(Radian a) { return new Radian(-a.r); }
        public static Radian operator *(Radian a, float f) { return new Radian(a.r * f); }
        public static Radian operator *(float f, Radian a) { return new Radian(a.r * f); }
        public static Radian operator *(Radian a, Radian b) { return new Radian(a.r * b.r); }
        public static Radian operator /(Radian a, float f) { return new Radian(a.r / f); }
        public static bool operator <(Radian a, Radian b) { return a.r < b.r; }
        public static bool operator >(Radian a, Radian b) { return a.r > b.r; }
        public static bool operator <=(Radian a, Radian b) { return a.r <= b.r; }
        public static bool operator >=(Radian a, Radian b) { return a.r >= b.r; }
        public static bool operator ==(Radian a, Radian b) { return a.r == b.r; }
        public static bool operator !=(Radian a, Radian b) { return a.r != b.r; }
        public int CompareTo(Radian o) { return r.CompareTo(o.r); }
        public override bool Equals(object o) { return o is Radian && ((Radian)o).r == r; }
        public override int GetHashCode() { return r.GetHashCode(); }
        public override string ToString() { return r.ToString(); }
    }
}
