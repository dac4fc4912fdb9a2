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
        public bool Eof() { return stream.Position >= stream.Length; }
        public string AsString() { return Encoding.UTF8.GetString(stream.ToArray()); }
        public string GetLine(bool trimAfter = true)
        {
            var sb = new StringBuilder();
            int c;
            while ((c = stream.ReadByte()) >= 0 && c != '\n') sb.Append((char)c);
            string s = sb.ToString().TrimEnd('\r');
            return trimAfter ? s.Trim() : s;
        }
        public unsafe uint Read(void* buf, uint count)
        {
            byte[] b = new byte[count];
            int n = stream.Read(b, 0, (int)count);
            for (int i = 0; i < n; i++) ((byte*)buf)[i] = b[i];
            return (uint)n;
        }
        public void Seek(uint pos) { stream.Position = pos; }
        public void Skip(long count) { stream.Position += count; }
        public uint Tell() { return (uint)stream.Position; }
        public void Close() { }
        public void Dispose() { }
        internal Stream Stream { get { return stream; } }
    }
    public partial class DataStreamPtr : DataStream
    {
        public DataStreamPtr(string name, byte[] data) : base(name, data) { }
        public DataStream Target { get { return this; } }
        public bool IsNull { get { return false; } }
    }
}
