// Stand-in for the Mogre renderer (not the real library): RGBA colour, computes for real.
using System;
namespace Mogre
{
    [Serializable]
    public partial struct ColourValue
    {
        public float r, g, b, a;
        public static readonly ColourValue ZERO = new ColourValue(0, 0, 0, 0);
        public static readonly ColourValue Black = new ColourValue(0, 0, 0);
        public static readonly ColourValue White = new ColourValue(1, 1, 1);
        public static readonly ColourValue Red = new ColourValue(1, 0, 0);
        public static readonly ColourValue Green = new ColourValue(0, 1, 0);
        public static readonly ColourValue Blue = new ColourValue(0, 0, 1);
        public ColourValue(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public float this[int i]
        {
            get { return i == 0 ? r : i == 1 ? g : i == 2 ? b : a; }
            set { if (i == 0) r = value; else if (i == 1) g = value; else if (i == 2) b = value; else a = value; }
        }
        public void Saturate() { r = Clamp(r); g = Clamp(g); b = Clamp(b); a = Clamp(a); }
        public ColourValue SaturateCopy() { ColourValue c = this; c.Saturate(); return c; }
        static float Clamp(float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }
        /// <summary>
        /// Channels are clamped to 0..1 and rounded here, so 0.5 packs to 128; Ogre packs without
        /// clamping and truncates, giving 127.
        /// </summary>
        static uint B(float v) { return (uint)(Clamp(v) * 255f + 0.5f); }
        public uint GetAsARGB() { return (B(a) << 24) | (B(r) << 16) | (B(g) << 8) | B(b); }
        public uint GetAsRGBA() { return (B(r) << 24) | (B(g) << 16) | (B(b) << 8) | B(a); }
        public void SetAsARGB(uint v) { a = ((v >> 24) & 255) / 255f; r = ((v >> 16) & 255) / 255f; g = ((v >> 8) & 255) / 255f; b = (v & 255) / 255f; }
        public static ColourValue operator +(ColourValue x, ColourValue y) { return new ColourValue(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
        public static ColourValue operator -(ColourValue x, ColourValue y) { return new ColourValue(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
        public static ColourValue operator *(ColourValue x, ColourValue y) { return new ColourValue(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
        public static ColourValue operator *(ColourValue x, float s) { return new ColourValue(x.r * s, x.g * s, x.b * s, x.a * s); }
        public static ColourValue operator *(float s, ColourValue x) { return x * s; }
        public static ColourValue operator /(ColourValue x, float s) { return new ColourValue(x.r / s, x.g / s, x.b / s, x.a / s); }
        public static bool operator ==(ColourValue x, ColourValue y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(ColourValue x, ColourValue y) { return !(x == y); }
        public override bool Equals(object o) { return o is ColourValue && this == (ColourValue)o; }
        public override int GetHashCode() { return (int)GetAsRGBA(); }
        public override string ToString() { return string.Format("{0} {1} {2} {3}", r, g, b, a); }
    }
}
