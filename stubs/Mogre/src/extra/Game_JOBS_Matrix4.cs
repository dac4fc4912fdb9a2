// Stand-in for the Mogre renderer (not the real library): affine concatenation used by the game's transform proxies.
namespace Mogre
{
    public partial class Matrix4
    {
        public Matrix4 ConcatenateAffine(Matrix4 m2) { return this * m2; }
    }
}
