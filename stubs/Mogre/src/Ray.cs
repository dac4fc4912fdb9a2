// Stand-in for the Mogre renderer (not the real library): ray with origin and direction, computes for real.
using System;
namespace Mogre
{
    [Serializable]
    public partial struct Ray
    {
        public Vector3 Origin, Direction;
        public Ray(Vector3 origin, Vector3 direction) { Origin = origin; Direction = direction; }
        public Vector3 GetPoint(float t) { return Origin + Direction * t; }
        public Pair<bool, float> Intersects(Plane p) { return Math.Intersects(this, p); }
        public Pair<bool, float> Intersects(AxisAlignedBox b) { return Math.Intersects(this, b); }
        public Pair<bool, float> Intersects(Sphere s) { return Math.Intersects(this, s); }
        public static Vector3 operator *(Ray r, float t) { return r.GetPoint(t); }
    }
}
