// Stand-in for the Mogre renderer (not the real library): fixed bounds of a particle system, kept as its local box.
namespace Mogre
{
    public partial class ParticleSystem
    {
        public void SetBounds(AxisAlignedBox aabb) { localBox = new AxisAlignedBox(aabb); }
    }
}
