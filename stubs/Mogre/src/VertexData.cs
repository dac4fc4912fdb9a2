// Stand-in for the Mogre renderer (not the real library): vertex/index data, declarations and buffer bindings.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public enum VertexElementSemantic { VES_POSITION = 1, VES_BLEND_WEIGHTS = 2, VES_BLEND_INDICES = 3, VES_NORMAL = 4, VES_DIFFUSE = 5, VES_SPECULAR = 6, VES_TEXTURE_COORDINATES = 7, VES_BINORMAL = 8, VES_TANGENT = 9 }
    public enum VertexElementType { VET_FLOAT1 = 0, VET_FLOAT2 = 1, VET_FLOAT3 = 2, VET_FLOAT4 = 3, VET_COLOUR = 4, VET_SHORT1 = 5, VET_SHORT2 = 6, VET_SHORT3 = 7, VET_SHORT4 = 8, VET_UBYTE4 = 9, VET_COLOUR_ARGB = 10, VET_COLOUR_ABGR = 11 }
    public unsafe partial class VertexElement
    {
        public VertexElement(ushort source, uint offset, VertexElementType type, VertexElementSemantic semantic, ushort index = 0)
        { Source = source; Offset = offset; Type = type; Semantic = semantic; Index = index; }
        public ushort Source { get; private set; }
        public uint Offset { get; private set; }
        public VertexElementType Type { get; private set; }
        public VertexElementSemantic Semantic { get; private set; }
        public ushort Index { get; private set; }
        public uint Size { get { return GetTypeSize(Type); } }
        public static uint GetTypeSize(VertexElementType t)
        {
            switch (t)
            {
                case VertexElementType.VET_FLOAT1: case VertexElementType.VET_COLOUR: case VertexElementType.VET_COLOUR_ARGB: case VertexElementType.VET_COLOUR_ABGR: case VertexElementType.VET_UBYTE4: case VertexElementType.VET_SHORT2: return 4;
                case VertexElementType.VET_FLOAT2: case VertexElementType.VET_SHORT4: return 8;
                case VertexElementType.VET_FLOAT3: return 12;
                case VertexElementType.VET_FLOAT4: return 16;
                case VertexElementType.VET_SHORT1: return 2;
                case VertexElementType.VET_SHORT3: return 6;
            }
            return 0;
        }
        public void BaseVertexPointerToElement(void* basePtr, void** elem) { *elem = (byte*)basePtr + Offset; }
        public void BaseVertexPointerToElement(void* basePtr, float** elem) { *elem = (float*)((byte*)basePtr + Offset); }
        public void BaseVertexPointerToElement(void* basePtr, uint** elem) { *elem = (uint*)((byte*)basePtr + Offset); }
        public void BaseVertexPointerToElement(void* basePtr, byte** elem) { *elem = (byte*)basePtr + Offset; }
        public void BaseVertexPointerToElement(void* basePtr, ushort** elem) { *elem = (ushort*)((byte*)basePtr + Offset); }
    }
    public partial class VertexDeclaration
    {
        readonly List<VertexElement> elements = new List<VertexElement>();
        public VertexElement AddElement(ushort source, uint offset, VertexElementType type, VertexElementSemantic semantic, ushort index = 0)
        { var e = new VertexElement(source, offset, type, semantic, index); elements.Add(e); return e; }
        /// <summary>
        /// Every element with this semantic and index is removed here, while Ogre's removeElement
        /// stops after erasing the first match.
        /// </summary>
        public void RemoveElement(VertexElementSemantic semantic, ushort index = 0) { elements.RemoveAll(e => e.Semantic == semantic && e.Index == index); }
        public VertexElement FindElementBySemantic(VertexElementSemantic semantic, ushort index = 0)
        { return elements.Find(e => e.Semantic == semantic && e.Index == index); }
        public VertexDeclaration Clone() { var d = new VertexDeclaration(); d.elements.AddRange(elements); return d; }
    }
    public partial class VertexBufferBinding
    {
        readonly SortedDictionary<ushort, HardwareVertexBufferSharedPtr> bindings = new SortedDictionary<ushort, HardwareVertexBufferSharedPtr>();
        public void SetBinding(ushort index, HardwareVertexBufferSharedPtr buffer) { bindings[index] = buffer; }
        /// <summary>
        /// An index with no buffer bound throws KeyNotFoundException from the dictionary here,
        /// while Ogre reports it with its own exception; Clone checks IsBufferBound before each
        /// call.
        /// </summary>
        public HardwareVertexBufferSharedPtr GetBuffer(ushort index) { return bindings[index]; }
        public bool IsBufferBound(ushort index) { return bindings.ContainsKey(index); }
        public ushort NextIndex { get { ushort n = 0; foreach (var k in bindings.Keys) if (k >= n) n = (ushort)(k + 1); return n; } }
    }
    public partial class VertexData : IDisposable
    {
        public VertexDeclaration vertexDeclaration = new VertexDeclaration();
        public VertexBufferBinding vertexBufferBinding = new VertexBufferBinding();
        public uint vertexStart, vertexCount;
        public VertexData Clone(bool copyData = true)
        {
            var d = new VertexData { vertexDeclaration = vertexDeclaration.Clone(), vertexStart = vertexStart, vertexCount = vertexCount };
            for (ushort i = 0; i < vertexBufferBinding.NextIndex; i++)
            {
                if (!vertexBufferBinding.IsBufferBound(i)) continue;
                var src = vertexBufferBinding.GetBuffer(i);
                if (!copyData) { d.vertexBufferBinding.SetBinding(i, src); continue; }
                var dst = HardwareBufferManager.Singleton.CreateVertexBuffer(src.VertexSize, src.NumVertices, src.BufferUsage);
                unsafe { dst.WriteData(0, src.SizeInBytes, src.Lock(HardwareBuffer.LockOptions.HBL_READ_ONLY)); src.Unlock(); }
                d.vertexBufferBinding.SetBinding(i, dst);
            }
            return d;
        }
        public void Dispose() { }
    }
    public partial class IndexData : IDisposable
    {
        public HardwareIndexBufferSharedPtr indexBuffer;
        public uint indexStart, indexCount;
        public void Dispose() { }
    }
}
