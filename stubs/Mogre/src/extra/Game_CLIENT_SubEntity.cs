// Stand-in for the Mogre renderer (not the real library): releasing the managed handle of a sub entity (the entity keeps it).
namespace Mogre
{
    public partial class SubEntity : System.IDisposable
    {
        public void Dispose() { }
    }
}
