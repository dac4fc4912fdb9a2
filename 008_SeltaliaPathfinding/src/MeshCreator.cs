/*
 * Loads mesh resources through Mogre, extracts their vertex positions and 16-bit triangle indices,
 * and keeps them in a static cache keyed by file name. GetCachedMeshData is the way into that
 * cache. On a miss it loads the mesh, reads vertices and indices in the same buffer order, then
 * merges duplicate positions through NodeManager.FindDuplicateEntries. CreateAreaFromMesh
 * transforms the cached positions by an orientation and translation and rebuilds an axis-aligned
 * box around the result. The index lists it returns are the cached list object itself, not a copy.
 */
using System;
using System.Collections.Generic;

using Mogre;


namespace Seltalia.Pathfinding
{
	public class MeshCreator
	{
		/// <summary>
		/// Per-file result: positions after duplicate merging, one index array per submesh, and the
		/// untransformed mesh bounds.
		/// </summary>
		private class CachedMeshData
		{
			public Vector3[] vertex_positions;
			public List<uint[]> indices;
			public AxisAlignedBox bounds;
		}

		/// <summary>
		/// Static, so every MeshCreator instance shares it; nothing in this class removes entries.
		/// </summary>
		private static Dictionary<string, CachedMeshData> cachedMeshData = new Dictionary<string, CachedMeshData>();

		public MeshCreator()
		{

		}

		/// <summary>
		/// Reads buffer 0 of each vertex data set in the order GetVertexDatas returns, shared data
		/// first, so the concatenated array lines up with the offsets GetIndexDataFromMesh adds.
		/// </summary>
		private static unsafe void GetVertexDataFromMesh(Mogre.Mesh mesh, CachedMeshData meshData)
		{
			List<Vector3> positions = new List<Vector3>();
			foreach (VertexData mesh_vertex_data in GetVertexDatas(mesh))
			using (HardwareVertexBufferSharedPtr buf = mesh_vertex_data.vertexBufferBinding.GetBuffer(0))
			{
				uint vertex_count = buf.Target.NumVertices;
				VertexElement pos_elem = mesh_vertex_data.vertexDeclaration.FindElementBySemantic(VertexElementSemantic.VES_POSITION);
				float* pointer;
				uint vertex_size = buf.Target.VertexSize;
				// The position element is read as three consecutive floats at its offset within
				// each vertex; vertex_size strides from one vertex to the next.
				byte* sourcePtr = (byte*)buf.Lock(HardwareBuffer.LockOptions.HBL_READ_ONLY);
				{
					for (uint i = 0; i < vertex_count; i++)
					{
						pos_elem.BaseVertexPointerToElement(sourcePtr, &pointer);
						sourcePtr += vertex_size;
						float x = (*pointer++);
						float y = (*pointer++);
						float z = (*pointer++);
						// Positions are lifted by 0.25 on y before caching, so every later
						// transform, bounds test and height includes this offset.
						positions.Add(new Vector3(x, y + 0.25f, z));
					}
				}
				buf.Unlock();
			}
			meshData.vertex_positions = positions.ToArray();
		}

		/// <summary>
		/// Each submesh's indices are shifted by base_index. That is 0 for submeshes on shared
		/// vertices, and otherwise the running vertex count before the submesh's own data. Example:
		/// shared data of 10 vertices, then submesh A with 4 own vertices and submesh B with 6
		/// gives A base 10 and B base 14.
		/// </summary>
		private static unsafe void GetIndexDataFromMesh(Mogre.Mesh mesh, CachedMeshData meshData)
		{
			meshData.indices = new List<uint[]>();
			
			uint vertex_offset = mesh.sharedVertexData != null ? GetVertexCount(mesh.sharedVertexData) : 0;
			for (ushort s = 0; s < mesh.NumSubMeshes; s++)
			{
				SubMesh sub_mesh = mesh.GetSubMesh(s);
				uint base_index = 0;
				if (!sub_mesh.useSharedVertices)
				{
					base_index = vertex_offset;
					vertex_offset += GetVertexCount(sub_mesh.vertexData);
				}
				IndexData mesh_index_data = mesh.GetSubMesh(s).indexData;
				using (HardwareIndexBufferSharedPtr ibuf = mesh_index_data.indexBuffer)
				{
					uint index_count = ibuf.Target.NumIndexes;
					uint index_size = ibuf.Target.IndexSize;
					// Only 16-bit index buffers are accepted; anything else throws before the
					// cache entry is added.
					if (index_size != 2 || ibuf.Target.Type != HardwareIndexBuffer.IndexType.IT_16BIT)
					{
						throw new Exception("Other index Types than ushort not yet supported");
					}
					uint[] index_list = new uint[index_count];
					ushort* sourcePtr = (ushort*)ibuf.Lock(HardwareBuffer.LockOptions.HBL_READ_ONLY);
					for (uint i = 0; i < index_count; i++)
					{
						// index_size / 2 is 1 here, so this reads the i-th ushort and rebases it
						// into the combined vertex array.
						index_list[i] = base_index + *((ushort*)(sourcePtr) + (i * index_size / 2));
					}
					ibuf.Unlock();
					// Each submesh gets its own index array. The arrays index into the combined
					// vertex array, not into per-submesh vertices.
					meshData.indices.Add(index_list);
				}
			}
		}

		/// <summary>
		/// Positions come back in a fresh array, but indices is the cached list itself, so
		/// modifying it alters the cache for later calls with the same file.
		/// </summary>
		public void CreateAreaFromMesh(string fileName, Vector3 translation, Quaternion orientation, out Vector3[] vertex_positions, out List<uint[]> indices, out AxisAlignedBox aabb)
		{
			var meshData = GetCachedMeshData(fileName);
			indices = meshData.indices;
			vertex_positions = new Mogre.Vector3[meshData.vertex_positions.Length];
			for (int i = 0; i < meshData.vertex_positions.Length; i++)
			{
				vertex_positions[i] = orientation * meshData.vertex_positions[i] + translation;
			}

			// All eight corners are rotated, so the box rebuilt from them encloses the
			// rotated mesh.
			var bmin = meshData.bounds.Minimum;
			var bmax = meshData.bounds.Maximum;
			var min = orientation * bmin + translation;
			var max = min;
			// Bits 0, 1 and 2 of c pick max over min for x, y and z; c = 0 is the all-minimum
			// corner already used to seed min and max.
			for (int c = 1; c < 8; c++)
			{
				var p = orientation * new Vector3((c & 1) == 0 ? bmin.x : bmax.x, (c & 2) == 0 ? bmin.y : bmax.y, (c & 4) == 0 ? bmin.z : bmax.z) + translation;
				min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
				max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
			}

			aabb = new AxisAlignedBox(
				System.Math.Min(min.x, max.x), System.Math.Min(min.y, max.y), System.Math.Min(min.z, max.z),
				System.Math.Max(min.x, max.x), System.Math.Max(min.y, max.y), System.Math.Max(min.z, max.z));
		}

		/// <summary>
		/// Shared vertex data first, then each non-shared submesh's own data in submesh order;
		/// GetIndexDataFromMesh assumes this same order when computing offsets.
		/// </summary>
		private static List<VertexData> GetVertexDatas(Mogre.Mesh mesh)
		{
			List<VertexData> datas = new List<VertexData>();
			if (mesh.sharedVertexData != null)
				datas.Add(mesh.sharedVertexData);
			for (ushort s = 0; s < mesh.NumSubMeshes; s++)
				if (!mesh.GetSubMesh(s).useSharedVertices)
					datas.Add(mesh.GetSubMesh(s).vertexData);
			return datas;
		}

		/// <summary>
		/// Counts only buffer 0, the same buffer GetVertexDataFromMesh reads positions from.
		/// </summary>
		private static uint GetVertexCount(VertexData data)
		{
			using (HardwareVertexBufferSharedPtr buf = data.vertexBufferBinding.GetBuffer(0))
				return buf.Target.NumVertices;
		}

		/// <summary>
		/// Fills the cache ahead of time so a later CreateAreaFromMesh for the same file does not
		/// load the mesh.
		/// </summary>
		public static void InitializeMesh(string fileName)
		{
			GetCachedMeshData(fileName);
		}

		private static CachedMeshData GetCachedMeshData(string fileName)
		{
			CachedMeshData meshData;
			if (cachedMeshData.TryGetValue(fileName, out meshData))
				return meshData;

			// The mesh is loaded from whichever resource group contains the file.
			using (
			  MeshPtr mesh = MeshManager.Singleton.Load(fileName,
				  ResourceGroupManager.Singleton.FindGroupContainingResource(fileName)))
			{
				meshData = new CachedMeshData();
				meshData.bounds = mesh.Bounds;
				GetVertexDataFromMesh(mesh, meshData);
				GetIndexDataFromMesh(mesh, meshData);
				// The entry is stored before duplicate merging. Because it is the same object, the
				// merged positions assigned below and the index arrays remapped in place still
				// reach the cache.
				cachedMeshData.Add(fileName, meshData);

				Vector3[] verts;
				NodeManager.FindDuplicateEntries(meshData.vertex_positions, meshData.indices, out verts);
				meshData.vertex_positions = verts;
			}

			return meshData;
		}
	}
}
