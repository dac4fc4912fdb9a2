// Stand-in for the Mogre renderer (not the real library): an in-memory data stream of a resource file.
using System;
using System.IO;
using System.Text;
namespace Mogre
{
    public partial class DataStream : IDisposable
    {
        protected readonly MemoryStream stream;
        public DataStream(string name, byte[] data) { Name = name; stream = new MemoryStream(data ?? new byte[0]); }
        public string Name { get; private set; }
        public uint Size { get { return (uint)stream.Length; } }
        public unsafe uint Read(void* buf, uint count)
        {
            byte[] b = new byte[count];
            int n = stream.Read(b, 0, (int)count);
            for (int i = 0; i < n; i++) ((byte*)buf)[i] = b[i];
            return (uint)n;
        }
        public void Seek(uint pos) { stream.Position = pos; }
        public void Close() { }
        public void Dispose() { }
        internal Stream Stream { get { return stream; } }
    }
    public partial class DataStreamPtr : DataStream
    {
        public DataStreamPtr(string name, byte[] data) : base(name, data) { }
        public DataStreamPtr(DataStream stream) : base(stream.Name, stream.Stream is MemoryStream m ? m.ToArray() : new byte[0]) { }
        public DataStream Target { get { return this; } }
        public bool IsNull { get { return false; } }
    }
    public partial class MemoryDataStream : DataStream
    {
        /// <summary>
        /// Copies the memory at once and ignores freeOnClose, unlike Ogre, which wraps the given
        /// memory without copying it, so later writes to that memory are not seen here.
        /// </summary>
        public unsafe MemoryDataStream(void* pMem, uint size, bool freeOnClose) : base(null, Copy((byte*)pMem, size)) { }
        static unsafe byte[] Copy(byte* pMem, uint size)
        {
            byte[] b = new byte[size];
            for (uint i = 0; i < size; i++) b[i] = pMem[i];
            return b;
        }
    }
}
