// Stand-in for the Mogre renderer (not the real library): hardware buffer backed by real unmanaged memory (Marshal.AllocHGlobal).
using System;
using System.Runtime.InteropServices;
namespace Mogre
{
    public unsafe partial class HardwareBuffer : IDisposable
    {
        public enum Usage { HBU_STATIC = 1, HBU_DYNAMIC = 2, HBU_WRITE_ONLY = 4, HBU_DISCARDABLE = 8, HBU_STATIC_WRITE_ONLY = 5, HBU_DYNAMIC_WRITE_ONLY = 6, HBU_DYNAMIC_WRITE_ONLY_DISCARDABLE = 14 }
        public enum LockOptions { HBL_NORMAL, HBL_DISCARD, HBL_READ_ONLY, HBL_NO_OVERWRITE }
        IntPtr mem;
        uint size;
        bool locked;
        protected HardwareBuffer(uint sizeInBytes, Usage usage)
        {
            size = sizeInBytes;
            mem = Marshal.AllocHGlobal((int)System.Math.Max(1, sizeInBytes));
            byte* p = (byte*)mem;
            for (uint i = 0; i < sizeInBytes; i++) p[i] = 0;
            this.BufferUsage = usage;
        }
        ~HardwareBuffer() { Free(); }
        void Free() { if (mem != IntPtr.Zero) { Marshal.FreeHGlobal(mem); mem = IntPtr.Zero; } }
        internal Usage BufferUsage { get; private set; }
        public uint SizeInBytes { get { return size; } }
        public bool IsLocked { get { return locked; } }
        public void* Lock(LockOptions options) { locked = true; return (void*)mem; }
        public void* Lock(uint offset, uint length, LockOptions options) { locked = true; return (byte*)mem + offset; }
        public void Unlock() { locked = false; }
        public void ReadData(uint offset, uint length, void* dest) { Buffer.MemoryCopy((byte*)mem + offset, dest, length, length); }
        public void WriteData(uint offset, uint length, void* src, bool discardWholeBuffer = false) { Buffer.MemoryCopy(src, (byte*)mem + offset, size - offset, length); }
        /// <summary>
        /// Does nothing here, and the unmanaged memory is released only by the finalizer, unlike
        /// Mogre, where disposing releases the native buffer.
        /// </summary>
        public virtual void Dispose() { }
    }
    public partial class HardwareVertexBuffer : HardwareBuffer
    {
        public HardwareVertexBuffer(uint vertexSize, uint numVertices, Usage usage) : base(vertexSize * numVertices, usage) { VertexSize = vertexSize; NumVertices = numVertices; }
        public uint VertexSize { get; private set; }
        public uint NumVertices { get; private set; }
    }
    public partial class HardwareIndexBuffer : HardwareBuffer
    {
        public enum IndexType { IT_16BIT, IT_32BIT }
        public HardwareIndexBuffer(IndexType type, uint numIndexes, Usage usage) : base((type == IndexType.IT_16BIT ? 2u : 4u) * numIndexes, usage) { Type = type; NumIndexes = numIndexes; }
        public IndexType Type { get; private set; }
        public uint NumIndexes { get; private set; }
        public uint IndexSize { get { return Type == IndexType.IT_16BIT ? 2u : 4u; } }
    }
    public partial class HardwareVertexBufferSharedPtr : HardwareVertexBuffer
    {
        public HardwareVertexBufferSharedPtr(uint vertexSize, uint numVertices, Usage usage) : base(vertexSize, numVertices, usage) { }
        public HardwareVertexBuffer Target { get { return this; } }
        /// <summary>
        /// Always false, unlike a null Mogre shared pointer.
        /// </summary>
        public bool IsNull { get { return false; } }
    }
    public partial class HardwareIndexBufferSharedPtr : HardwareIndexBuffer
    {
        public HardwareIndexBufferSharedPtr(IndexType type, uint numIndexes, Usage usage) : base(type, numIndexes, usage) { }
        public HardwareIndexBuffer Target { get { return this; } }
        public bool IsNull { get { return false; } }
    }
    public partial class HardwareBufferManager
    {
        static HardwareBufferManager instance = new HardwareBufferManager();
        public static HardwareBufferManager Singleton { get { return instance; } }
        /// <summary>
        /// useShadowBuffer is ignored, while Ogre keeps a system-memory copy when it is set.
        /// </summary>
        public HardwareVertexBufferSharedPtr CreateVertexBuffer(uint vertexSize, uint numVerts, HardwareBuffer.Usage usage, bool useShadowBuffer = false)
        { return new HardwareVertexBufferSharedPtr(vertexSize, numVerts, usage); }
        public HardwareIndexBufferSharedPtr CreateIndexBuffer(HardwareIndexBuffer.IndexType type, uint numIndexes, HardwareBuffer.Usage usage, bool useShadowBuffer = false)
        { return new HardwareIndexBufferSharedPtr(type, numIndexes, usage); }
    }
}
