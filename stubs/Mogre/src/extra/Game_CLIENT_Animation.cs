// Stand-in for the Mogre renderer (not the real library): releasing managed handles of animations and time indices (the skeleton keeps its animations).
namespace Mogre
{
    public partial class Animation : System.IDisposable
    {
        public void Dispose() { }
    }
    public partial struct TimeIndex : System.IDisposable
    {
        public void Dispose() { }
    }
}
