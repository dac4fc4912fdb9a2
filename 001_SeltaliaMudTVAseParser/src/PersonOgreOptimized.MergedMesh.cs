/*
 * Merges a person's part meshes into one mesh. _readVBIntoMemory is called per part with running
 * vertex and index offsets and fills the in-memory vertex and index arrays of MeshCreationData,
 * widening its bounds and per-submesh index limits. createMergedMesh then uploads those arrays,
 * sized by totalNumVertices and totalNumIndices, into one manual mesh with a single 16-bit-indexed
 * submesh on the body's skeleton. So all parts have to be read before createMergedMesh runs.
 */
using System;
using Mogre;

namespace Seltalia.MudTV.AseParser
{
	public partial class PersonOgreOptimized
	{
		/// <summary>
		/// Copies one part's vertices (position, normal, first texture coordinate) and all its
		/// submeshes' indices into the merge buffers at the given offsets. Positions are scaled,
		/// moved by the offset and then placed by the bone: bone orientation * (p * scale + offset)
		/// + bone position; normals only turn with the bone. Each vertex is tagged with the name of
		/// the submesh that uses it, which then picks its atlas tile.
		/// </summary>
		private unsafe void _readVBIntoMemoryPacked(MeshCreationData meshCreation, VertexData vertexData, MeshPtr mesh, float scale, Vector3 offset, Vector3 bonePosition, Quaternion boneOrientation, uint vertexOffset, uint indexOffset)
		{
			uint count = vertexData.vertexCount;
			// The coordinates are held back until after the index loop, because the atlas tile
			// depends on the submesh tag that loop gives each vertex.
			OgreVertexT2[] uvs = new OgreVertexT2[count];
			VertexElement posElem = vertexData.vertexDeclaration.FindElementBySemantic(VertexElementSemantic.VES_POSITION);
			VertexElement normalElem = vertexData.vertexDeclaration.FindElementBySemantic(VertexElementSemantic.VES_NORMAL);
			VertexElement uvElem = vertexData.vertexDeclaration.FindElementBySemantic(VertexElementSemantic.VES_TEXTURE_COORDINATES);

			for (uint i = 0; i < count; i++)
			{
				// A missing element leaves its fields at zero, since the struct starts zeroed.
				OgreVertexP3N3T4 v = new OgreVertexP3N3T4();
				float* f;
				if (posElem != null)
				{
					f = ReadElement(vertexData, posElem, i);
					// The offset is added after scaling and so is not scaled. Example: p (1,0,0),
					// scale 2, offset (0,1,0), identity orientation and bone position (0,0,5) give
					// (2,1,5).
					Vector3 p = boneOrientation * (new Vector3(f[0], f[1], f[2]) * scale + offset) + bonePosition;
					v.Position.x = p.x; v.Position.y = p.y; v.Position.z = p.z;
					// The bounds grow component by component over every part and are used for the
					// mesh bounds.
					meshCreation.minPosition.MakeFloor(p);
					meshCreation.maxPosition.MakeCeil(p);
				}
				if (normalElem != null)
				{
					f = ReadElement(vertexData, normalElem, i);
					Vector3 n = boneOrientation * new Vector3(f[0], f[1], f[2]);
					v.Normal.x = n.x; v.Normal.y = n.y; v.Normal.z = n.z;
				}
				if (uvElem != null)
				{
					f = ReadElement(vertexData, uvElem, i);
					uvs[i].x = f[0]; uvs[i].y = f[1];
				}
				meshCreation.packedVerticesInMemory[vertexOffset + i] = v;
			}

			uint index = indexOffset;
			// Each submesh's indices refer to this part's own vertices and are shifted by
			// vertexOffset. For example, with a vertexOffset of 300 the index 5 becomes 305, all
			// written on from one running counter.
			for (ushort s = 0; s < mesh.NumSubMeshes; s++)
			{
				SubMesh subMesh = mesh.GetSubMesh(s);
				HardwareIndexBufferSharedPtr indexBuffer = subMesh.indexData.indexBuffer;
				if (indexBuffer == null) continue;
				byte* data = (byte*)indexBuffer.Lock(HardwareBuffer.LockOptions.HBL_READ_ONLY);
				for (uint k = 0; k < subMesh.indexData.indexCount; k++)
				{
					// indexStart counts indices, not bytes, so it is applied after the pointer is
					// cast to the index type.
					uint at = subMesh.indexData.indexStart + k;
					uint vertex = vertexOffset + (indexBuffer.Type == HardwareIndexBuffer.IndexType.IT_32BIT ? ((uint*)data)[at] : ((ushort*)data)[at]);
					// The merged buffer is 16-bit, so the bit pattern holds vertices up to 65535.
					// The total vertex count has to stay within that.
					meshCreation.indexBufferInMemory[index++] = (short)vertex;
					_updateSubmeshIndexLimits(meshCreation, subMesh.Name, vertex);
				}
				indexBuffer.Unlock();
			}

			// Runs last, so that the submesh limits of every index are known.
			for (uint i = 0; i < count; i++)
				meshCreation.packedVerticesInMemory[vertexOffset + i].TextureCoordinate4 = _getPagedTextureCoordinates(meshCreation, vertexOffset + i, uvs[i]);
		}

		private void _readVBIntoMemory(MeshCreationData meshCreation, MeshPtr mesh, float scale, Vector3 offset, Vector3 bonePosition, Quaternion boneOrientation, uint vertexOffset, uint indexOffset)
		{
			// Only the mesh's shared vertex data is read, so the part's submeshes are taken to
			// index that one vertex set.
			_readVBIntoMemoryPacked(meshCreation, mesh.sharedVertexData, mesh, scale, offset, bonePosition, boneOrientation, vertexOffset, indexOffset);
		}

		private static unsafe float* ReadElement(VertexData vertexData, VertexElement element, uint vertex)
		{
			HardwareVertexBufferSharedPtr buffer = vertexData.vertexBufferBinding.GetBuffer(element.Source);
			// The byte address is (vertexStart + vertex) * VertexSize; for example, vertex 3 at
			// size 32 with vertexStart 0 starts at byte 96. BaseVertexPointerToElement then adds
			// the element's offset.
			byte* start = (byte*)buffer.Lock(HardwareBuffer.LockOptions.HBL_READ_ONLY) + (vertexData.vertexStart + vertex) * buffer.VertexSize;
			float* f;
			element.BaseVertexPointerToElement(start, &f);
			buffer.Unlock();
			return f;
		}

		/// <summary>
		/// Builds the merged mesh (one "body" submesh over position, normal and four texture
		/// coordinates) on the body's skeleton, and its material: the atlas as decal texture, the
		/// hair texture, and the eye, mouth and beard textures that the mood setters change later.
		/// </summary>
		private unsafe void createMergedMesh(MeshCreationData meshCreation)
		{
			// Both names come from the person's id, which gives each person its own mesh and
			// material.
			meshName = id + "_merged_mesh";
			materialBody = id + "_merged_material";

			using (MaterialPtr material = MaterialManager.Singleton.Create(materialBody, ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME))
			{
				Pass pass = material.GetTechnique(0).GetPass(0);
				// The units are named so that later setters can find them by name and swap
				// textures. The beard starts as the transparent placeholder.
				pass.CreateTextureUnitState(textureMergedBody).Name = MATERIAL_DECAL;
				pass.CreateTextureUnitState(textureHair).Name = MATERIAL_HAIR;
				pass.CreateTextureUnitState(PersonManager.Instance.eyeTexture(isMale, eyeMood, eyeType)).Name = MATERIAL_EYES;
				pass.CreateTextureUnitState(PersonManager.Instance.mouthTexture(isMale, mouthMood, mouthType)).Name = MATERIAL_MOUTH;
				pass.CreateTextureUnitState(TRANSPARENT_TEXTURE_NAME).Name = MATERIAL_BEARD;
			}

			using (MeshPtr mesh = MeshManager.Singleton.CreateManual(meshName, ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME))
			{
				uint vertexSize = (uint)sizeof(OgreVertexP3N3T4);
				VertexData vertexData = new VertexData();
				vertexData.vertexCount = meshCreation.totalNumVertices;
				// The offsets 0, 12 and 24 are 3 floats, 3 floats and 4 floats of 4 bytes each,
				// making 40 bytes. That layout must match OgreVertexP3N3T4, whose size is the
				// vertex size.
				vertexData.vertexDeclaration.AddElement(0, 0, VertexElementType.VET_FLOAT3, VertexElementSemantic.VES_POSITION);
				vertexData.vertexDeclaration.AddElement(0, 12, VertexElementType.VET_FLOAT3, VertexElementSemantic.VES_NORMAL);
				vertexData.vertexDeclaration.AddElement(0, 24, VertexElementType.VET_FLOAT4, VertexElementSemantic.VES_TEXTURE_COORDINATES);
				var vertexBuffer = HardwareBufferManager.Singleton.CreateVertexBuffer(vertexSize, meshCreation.totalNumVertices, HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY);
				fixed (OgreVertexP3N3T4* vertices = meshCreation.packedVerticesInMemory)
					vertexBuffer.WriteData(0, vertexSize * meshCreation.totalNumVertices, vertices, true);
				vertexData.vertexBufferBinding.SetBinding(0, vertexBuffer);
				mesh.sharedVertexData = vertexData;

				SubMesh subMesh = mesh.CreateSubMesh(BODY_SUBMESH_NAME);
				subMesh.useSharedVertices = true;
				// The 16-bit type matches the short array, hence 2 bytes per index in the write.
				var indexBuffer = HardwareBufferManager.Singleton.CreateIndexBuffer(HardwareIndexBuffer.IndexType.IT_16BIT, meshCreation.totalNumIndices, HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY);
				fixed (short* indices = meshCreation.indexBufferInMemory)
					indexBuffer.WriteData(0, 2 * meshCreation.totalNumIndices, indices, true);
				subMesh.indexData.indexBuffer = indexBuffer;
				subMesh.indexData.indexStart = 0;
				subMesh.indexData.indexCount = meshCreation.totalNumIndices;
				subMesh.SetMaterialName(materialBody);

				// With no vertices, min and max were never widened, so no bounds are set.
				if (meshCreation.totalNumVertices > 0)
					mesh._setBounds(new AxisAlignedBox(meshCreation.minPosition, meshCreation.maxPosition));
				// Vertices were already placed by the bone transforms, and the body's skeleton
				// lets the merged mesh follow those bones.
				mesh.SkeletonName = meshCreation.bodyMeshPtr.SkeletonName;
			}
		}
	}
}
