// Stand-in for the Mogre renderer (not the real library): adding a scalar to both components of a Vector2.
namespace Mogre
{
    public partial struct Vector2
    {
        public static Vector2 operator +(Vector2 a, float s) { return new Vector2(a.x + s, a.y + s); }
    }
}
