/*
 * Assembles a one-submesh manual mesh in a fixed order. Elements are declared first, so their
 * offsets and the vertex stride add up. The vertex buffer is then created with that stride and
 * filled per vertex, and the index buffer is created and filled per triangle. Load then hands the
 * shared VertexData and the index buffer to a new mesh. An element added after CreateVertexBuffer
 * would change vertexSize, so SetVertFloat offsets would no longer match the buffer's stride.
 */
using System;
using Mogre;

namespace Seltalia.MogreUtil.Visual.Chart
{
    /// <summary>
    /// Builds a one-submesh manual mesh: vertex elements are laid out one after another in buffer 0,
    /// vertices and triangles are written by index, and Load registers the mesh under its name.
    /// Writes that reach past the end of a buffer are cut off.
    /// </summary>
    internal class MeshBuilderHelper : IDisposable
    {
        private readonly string name, group;
        private readonly bool useSharedVertices;
        /// <summary>
        /// Every step fills this one VertexData; Load gives it either to the mesh as shared data or
        /// to the submesh, depending on useSharedVertices.
        /// </summary>
        private readonly VertexData vertexData = new VertexData();
        private HardwareVertexBufferSharedPtr vertexBuffer;
        private HardwareIndexBufferSharedPtr indexBuffer;
        /// <summary>
        /// vertexSize is the running byte stride of one vertex, grown by AddElement. triangleCount
        /// is kept from CreateIndexBuffer so that Load can set indexCount to three indices per
        /// triangle.
        /// </summary>
        private uint vertexSize, triangleCount;

        public MeshBuilderHelper(string name, string resourceGroup, bool useSharedVertices, uint vertexStart, uint vertexCount)
        {
            this.name = name;
            group = resourceGroup;
            this.useSharedVertices = useSharedVertices;
            vertexData.vertexStart = vertexStart;
            vertexData.vertexCount = vertexCount;
        }

        public VertexElement AddElement(VertexElementType type, VertexElementSemantic semantic)
        {
            // The new element starts at the current stride. A float3 position (12 bytes) followed
            // by a float2 texture coordinate gets offsets 0 and 12 and a stride of 20.
            var element = vertexData.vertexDeclaration.AddElement(0, vertexSize, type, semantic);
            vertexSize += VertexElement.GetTypeSize(type);
            return element;
        }

        public void CreateVertexBuffer(uint numVerts, HardwareBuffer.Usage usage)
        {
            // The current vertexSize becomes the buffer's vertex size, so all elements must be
            // added before this call.
            vertexBuffer = HardwareBufferManager.Singleton.CreateVertexBuffer(vertexSize, numVerts, usage);
            vertexData.vertexBufferBinding.SetBinding(0, vertexBuffer);
        }

        public void SetVertFloat(uint vertexIndex, uint byteOffset, params float[] values)
        {
            // With a stride of 20, vertex 3 at byteOffset 12 starts at byte 72, and further floats
            // go to 76, 80 and so on.
            Write(vertexBuffer, vertexIndex * vertexSize + byteOffset, values);
        }

        public void CreateIndexBuffer(uint triangleCount, HardwareIndexBuffer.IndexType indexType, HardwareBuffer.Usage usage)
        {
            this.triangleCount = triangleCount;
            // The buffer holds three indices per triangle.
            indexBuffer = HardwareBufferManager.Singleton.CreateIndexBuffer(indexType, triangleCount * 3, usage);
        }

        public void SetIndex16bit(uint triangleIndex, ushort v1, ushort v2, ushort v3)
        {
            // Each triangle takes three 2-byte indices, 6 bytes, so triangle 2 writes its indices
            // at bytes 12, 14 and 16.
            Write(indexBuffer, triangleIndex * 6, new[] { v1, v2, v3 });
        }

        private static unsafe void Write<T>(HardwareBuffer buffer, uint offset, T[] values) where T : unmanaged
        {
            for (int i = 0; i < values.Length; i++, offset += (uint)sizeof(T))
            {
                // Each value is checked on its own, so a write that runs past the end keeps the
                // values that fit and drops the rest.
                if (offset + sizeof(T) > buffer.SizeInBytes)
                    return;
                T v = values[i];
                // The value is copied to a local first so that its address can be passed to
                // WriteData.
                buffer.WriteData(offset, (uint)sizeof(T), &v);
            }
        }

        public MeshPtr Load(string materialName)
        {
            // The mesh is created under the name and group given to the constructor; both buffers
            // should already be created and filled.
            MeshPtr mesh = MeshManager.Singleton.CreateManual(name, group);
            SubMesh subMesh = mesh.CreateSubMesh();
            subMesh.useSharedVertices = useSharedVertices;
            if (useSharedVertices)
                mesh.sharedVertexData = vertexData;
            else
                subMesh.vertexData = vertexData;
            // The index range always starts at 0 and covers every triangle declared in
            // CreateIndexBuffer.
            subMesh.indexData.indexBuffer = indexBuffer;
            subMesh.indexData.indexStart = 0;
            subMesh.indexData.indexCount = triangleCount * 3;
            subMesh.SetMaterialName(materialName);
            return mesh;
        }

        public void Dispose()
        {
        }
    }
}
