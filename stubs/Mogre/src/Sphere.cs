// Stand-in for the Mogre renderer (not the real library): sphere.
using System;
namespace Mogre
{
    [Serializable]
    public partial class Sphere
    {
        public Vector3 Center;
        public float Radius = 1;
        public Sphere() { }
        public Sphere(Vector3 center, float radius) { Center = center; Radius = radius; }
        public bool Intersects(Vector3 v) { return (v - Center).SquaredLength <= Radius * Radius; }
        public bool Intersects(Sphere s) { float r = s.Radius + Radius; return (s.Center - Center).SquaredLength <= r * r; }
        public bool Intersects(AxisAlignedBox b) { return Math.Intersects(this, b); }
    }
}
