// Stand-in for the Mogre renderer (not the real library): releasing a file listing.
namespace Mogre
{
    public partial class FileInfoList : System.IDisposable
    {
        public void Dispose() { }
    }
}
