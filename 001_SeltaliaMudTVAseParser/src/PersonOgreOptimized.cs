/*
 * Builds one animated Ogre entity for a person by merging the torso, head, hair, nose and ear
 * meshes into single vertex and index arrays. The body-part textures are composited into one
 * 512x512 atlas. Each vertex's texture coordinates are remapped into its part's tile of that
 * atlas. buildOgrePerson drives the full rebuild and handles briefcase, segway and colour changes
 * on their own. It also fetches the eyes, mouth and beard texture units that setEyeMood and
 * setMouthMood later retarget, so it must run before them. DeleteCurrent undoes everything
 * recorded in the shared fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Mogre;
using Seltalia.Util;
using Seltalia.MogreUtil;
namespace Seltalia.MudTV.AseParser
{
	public partial class PersonOgreOptimized : PersonOgre
	{
		/// <summary>
		/// Assigned to the beard texture unit when no beard layer should show.
		/// </summary>
		const string TRANSPARENT_TEXTURE_NAME = "transparent4x4_alpha4.dds";
		private const string HEADBONE = "Bip01 Head";
		private const string RIGHT_HAND_BONE = "Bip01 R Hand";

		/// <summary>
		/// Scratch state for one mesh merge, created and disposed inside mergeMeshes. It owns the
		/// source mesh pointers and hardware buffers, and Dispose releases them.
		/// </summary>
		private class MeshCreationData:IDisposable
		{
			public Bone headBone;
			public MeshPtr bodyMeshPtr;
			public MeshPtr headMeshPtr;
			public MeshPtr hairMeshPtr;
			public MeshPtr noseMeshPtr;
			public MeshPtr earMeshPtr;

			public uint totalNumVertices;
			public uint totalNumIndices;
			public uint bodyVertices;
			public uint headVertices;
			public uint hairVertices;
			public uint noseVertices;
			public uint earsVertices;
			public uint bodyIndices;
			public uint headIndices;

			/// <summary>
			/// The bounds start at opposite extremes, so the box is empty until a position is
			/// folded in.
			/// </summary>
			public Vector3 minPosition = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			public Vector3 maxPosition = new Vector3(float.MinValue, float.MinValue, float.MinValue);

			/// <summary>
			/// Maps a merged vertex index to its submesh name. _updateSubmeshIndexLimits fills it
			/// and _getPagedTextureCoordinates reads it.
			/// </summary>
			public Dictionary<uint, string> vertexIndex2SubmeshName = new Dictionary<uint, string>();

			private HardwareVertexBufferSharedPtr _hardwareVertexBuffer;

            public HardwareVertexBufferSharedPtr HardwareVertexBuffer
            {
                get { return _hardwareVertexBuffer; }
                // Assigning a new buffer disposes the previous one, so the holder owns only the
                // last buffer it received.
                set
                {
                    if (_hardwareVertexBuffer != null)
                    {
                        _hardwareVertexBuffer.Dispose();
                    }
                    _hardwareVertexBuffer = value;
                }
            }

			private HardwareIndexBufferSharedPtr _hardwareIndexBuffer;

            public HardwareIndexBufferSharedPtr HardwareIndexBuffer
            {
                get { return _hardwareIndexBuffer; }
                set
                {
                    if (_hardwareIndexBuffer != null)
                    {
                        _hardwareIndexBuffer.Dispose();
                    }
                    _hardwareIndexBuffer = value;
                }
            }

			/// <summary>
			/// Sized in readMeshData to the summed vertex and index counts of all five source
			/// meshes.
			/// </summary>
			public OgreVertexP3N3T4[] packedVerticesInMemory;
			public short[] indexBufferInMemory;

			/// <summary>
			/// Each resource is disposed and its field nulled, so a second call releases nothing
			/// more.
			/// </summary>
			public void Dispose()
			{
                var aThread = Thread.CurrentThread.Name;
                if (bodyMeshPtr != null)
				{
					bodyMeshPtr.Dispose();
				}
				bodyMeshPtr = null;
				if (headMeshPtr != null)
				{
					headMeshPtr.Dispose();
				}
				headMeshPtr = null;
				if (hairMeshPtr != null)
				{
					hairMeshPtr.Dispose();
				}
				hairMeshPtr = null;
				if (noseMeshPtr != null)
				{
					noseMeshPtr.Dispose();
				}
				noseMeshPtr = null;
				if (earMeshPtr != null)
				{
					earMeshPtr.Dispose();
				}
				earMeshPtr = null;
				if (_hardwareVertexBuffer != null)
				{
					_hardwareVertexBuffer.Dispose();
				}
				_hardwareVertexBuffer = null;
				if (_hardwareIndexBuffer != null)
				{
					_hardwareIndexBuffer.Dispose();
				}
				_hardwareIndexBuffer = null;
			}
		}

		/// <summary>
		/// Used as both the entity name and the mesh name in CreateOptimizedEntity, and removed
		/// from MeshManager in DeleteCurrent.
		/// </summary>
		string meshName = null;
		SceneManager myScene;
		SceneNode myNode;

		// character_meshes
		Entity[] accessoiresEntities = null;
		Entity briefcaseEntity = null;
		Entity segwayEntity = null;
		Entity entity = null;
		/// <summary>
		/// Fetched by name from pass 0 of the body material in buildOgrePerson, and retargeted by
		/// the mood setters.
		/// </summary>
		TextureUnitState mouthUnit, eyesUnit, beardUnit;
		/// <summary>
		/// Atlas texture name set by buildTextures as id + "_merged_body".
		/// </summary>
		string textureMergedBody = null;
		string materialBody;
		string materialEyes;
		string materialFace;

		#region IDisposable Members

		/// <summary>
		/// Scene objects and resources are released before the base class is disposed.
		/// </summary>
		public override void Dispose()
		{
			DeleteCurrent();

			base.Dispose();
		}

		#endregion

		/// <summary>
		/// remove all objects in the scene belonging to this person
		/// </summary>
		private void DeleteCurrent()
		{
			// myScene and myNode are set only after a build and nulled at the end, so this runs
			// once per build and is a no-op otherwise.
			if (myScene != null && myNode != null)
			{
				if (accessoiresEntities != null)
				{
					for (int i = 0; i < accessoiresEntities.Length; i++)
					{
						scene.DestroyEntity(accessoiresEntities[i]);
						accessoiresEntities[i].Dispose();
						accessoiresEntities[i] = null;
					}
					accessoiresEntities = null;
				}
				if (briefcaseEntity != null)
				{
					// The briefcase hangs on a bone of the main entity, so it is detached before
					// being destroyed.
					entity.DetachObjectFromBone(briefcaseEntity);
					scene.DestroyEntity(briefcaseEntity);
					briefcaseEntity.Dispose();
					briefcaseEntity = null;
				}
				if (segwayEntity != null)
				{
					segwayEntity.ParentSceneNode.DetachObject(segwayEntity);
					scene.DestroyEntity(segwayEntity);
					segwayEntity.Dispose();
					segwayEntity = null;
				}

				// The entity is destroyed before its mesh is removed from MeshManager below.
				DeleteOptimizedEntity(ref entity);

				if (!string.IsNullOrEmpty(meshName))
				{
					MeshManager.Singleton.Remove(meshName);
				}

				if (!string.IsNullOrEmpty(materialBody))
				{
					MaterialManager.Singleton.Remove(materialBody);
				}
				if (!string.IsNullOrEmpty(materialEyes))
				{
					MaterialManager.Singleton.Remove(materialEyes);
				}
				if (!string.IsNullOrEmpty(materialFace))
				{
					MaterialManager.Singleton.Remove(materialFace);
				}
				if (!string.IsNullOrEmpty(textureMergedBody))
				{
					TextureManager.Singleton.Remove(textureMergedBody);
				}
				if (eyesUnit != null)
				{
					eyesUnit.Dispose();
				}
				eyesUnit = null;
				if (mouthUnit != null)
				{
					mouthUnit.Dispose();
				}
				mouthUnit = null;
				if (beardUnit != null)
				{
					beardUnit.Dispose();
				}
				beardUnit = null;

				entity = null;
				meshName = null;
				materialBody = null;
				materialEyes = null;
				materialFace = null;
				textureMergedBody = null;
				myScene = null;
				myNode = null;
			}
		}

		const string MATERIAL_BEARD = "BeardTexture";
		/// <summary>
		/// Briefcase, Segway and Colour changes on an already built person are handled on their own
		/// and return early. These checks compare the whole flag value, so a combination of flags
		/// falls through to the general path.
		/// </summary>
		protected override void buildOgrePerson(PersonOgre.ChangedParts changed)
		{
			if (wasBuild && changed == PersonOgre.ChangedParts.Briefcase)
			{
				if (briefcaseEntity != null)
				{
					entity.DetachObjectFromBone(briefcaseEntity);
					scene.DestroyEntity(briefcaseEntity);
					briefcaseEntity.Dispose();
					briefcaseEntity = null;
				}
				if (briefcase)
				{
					briefcaseEntity = scene.CreateEntity(id + "_briefcase", MESH_BRIEFCASE);
					using (var mesh = entity.GetMesh())
					using (var skl = mesh.GetSkeleton())
					{
						Bone bh = skl.GetBone(RIGHT_HAND_BONE);
						SceneNode rotNode = scene.CreateSceneNode();
						// A temporary node composes roll 90, pitch 20 and yaw -140 degrees into
						// one quaternion. The briefcase is then placed at offset (6, 0, -2) from
						// the right-hand bone.
						rotNode.Roll(new Radian(new Degree(90)));
						rotNode.Pitch(new Radian(new Degree(20)));
						rotNode.Yaw(new Radian(new Degree(-140)));
						Quaternion rotation = rotNode.Orientation;
						entity.AttachObjectToBone(bh.Name, briefcaseEntity, rotation, new Vector3(6, 0, -2));
					}
				}
				return;
			}
			if (wasBuild && changed == PersonOgre.ChangedParts.Segway)
			{
				if (segwayEntity != null)
				{
					scene.DestroyEntity(segwayEntity);
					segwayEntity.Dispose();
					segwayEntity = null;
				}

				if (segway)
				{
					// Each time a segway is added, a new child node of the person's node is
					// created.
					SceneNode segwayNode = node.CreateChildSceneNode();
					segwayEntity = scene.CreateEntity(id + "_segway", MESH_SEGWAY);
					segwayNode.AttachObject(segwayEntity);
				}
				return;
			}
			if (wasBuild && changed == ChangedParts.Colour)
			{
				SetSkinAndHairColour(entity);
				return;
			}

			// Without the Scene flag, everything is torn down and rebuilt, with the atlas built
			// before the meshes. With it, the existing merged mesh and atlas are kept, and only
			// the entity is recreated, for example in a new scene.
			if ((changed & ChangedParts.Scene) != ChangedParts.Scene)
			{
				DeleteCurrent();
				buildTextures();
				mergeMeshes();
			}
			else
			{
				if (entity != null)
				{
					myNode.DetachObject(entity);
					myScene.DestroyEntity(entity);
					entity.Dispose();
					entity = null;
				}
			}
			// Recording the scene and node here is what lets DeleteCurrent clean up later.
			myScene = scene;
			myNode = node;
			try
			{
				entity = CreateOptimizedEntity();
				node.AttachObject(entity);
				// Only the body sub-entity's material holds the three face texture units. A
				// missing unit name leaves its field as whatever GetTextureUnitState returns.
				using (var mat = entity.GetSubEntity(BODY_SUBMESH_NAME).GetMaterial())
				{
					Mogre.Pass pass0 = mat.GetTechnique(0).GetPass(0);
					eyesUnit = (pass0.GetTextureUnitState(MATERIAL_EYES));
					mouthUnit = (pass0.GetTextureUnitState(MATERIAL_MOUTH));
					beardUnit = (pass0.GetTextureUnitState(MATERIAL_BEARD));
				}
			}
			catch (SEHException)
			{
				// For an Ogre error its description is read. Every native fault is rethrown.
				if (OgreException.IsThrown)
				{
					var description = OgreException.LastException.FullDescription;
					throw;
				}
				else
					throw;
			}
			// One entity is created per accessory mesh, named from id and its array index. The
			// loop below attaches each to the head bone with that bone's orientation.
			if (meshAccessoires != null)
			{
				accessoiresEntities = new Entity[meshAccessoires.Length];
				for (int i = 0; i < meshAccessoires.Length; i++)
				{
					accessoiresEntities[i] = scene.CreateEntity(id + "_character_accessoire_" + i, meshAccessoires[i]);
				}
			}

			if (accessoiresEntities != null)
				foreach (Entity e in accessoiresEntities)
                    using (var mesh = entity.GetMesh())
                        using (var skl = mesh.GetSkeleton())
                        {
                            Bone b = skl.GetBone(HEADBONE);
                            entity.AttachObjectToBone(b.Name, e, b.Orientation);
                        }

		}

		/// <summary>
		/// Submesh names used as values in vertexIndex2SubmeshName to pick an atlas tile.
		/// </summary>
		private const string TORSO_SUBMESH_NAME = "torso";
		private const string LEGS_SUBMESH_NAME = "legs";
		private const string HANDS_SUBMESH_NAME = "hands";
		private const string FEET_SUBMESH_NAME = "feet";
		private const string HAIR_SUBMESH_NAME = "hair";
		private const string MOUTH_SUBMESH_NAME = "mouth";
		private const string EYES_SUBMESH_NAME = "eyes";
		private const string SKIN_SUBMESH_NAME = "skin";
		private const string BODY_SUBMESH_NAME = "body";

		private const string MATERIAL_DECAL = "DecalTexture";
		private const string MATERIAL_HAIR = "HairTexture";
		private const string MATERIAL_EYES = "EyesTexture";
		private const string MATERIAL_MOUTH = "MouthTexture";
		/// <summary>
		/// These values go into the z and w texture components. MATERIAL_ISBEARD and
		/// MATERIAL_ISFACE are both 4.0 and differ only in which component carries them.
		/// </summary>
		private const float MATERIAL_OUTOFBOUNDS = 2.0f;
		private const float MATERIAL_ISBEARD = 4.0f;
		private const float MATERIAL_ISFACE = 4.0f;
		/// <summary>
		/// Passed with noseScale when the nose vertices are read, together with the head bone's
		/// transform.
		/// </summary>
		private Vector3 NOSE_OFFSET = new Vector3(2.2f, 0, -3.9f);

		private const string MESH_BRIEFCASE = "go_briefcase.mesh";
		private const string MESH_SEGWAY = "go_segway.mesh";

		Entity CreateOptimizedEntity()
		{
			// The entity gets the same name as the merged mesh, so only one entity per mesh name
			// can exist in the scene at a time.
			Entity entity = scene.CreateEntity(meshName, meshName);
			SetSkinAndHairColour(entity);
			return entity;
		}

		/// <summary>
		/// Any exception from DestroyEntity is discarded. The finally block always disposes the
		/// entity and nulls the caller's reference through ref.
		/// </summary>
		void DeleteOptimizedEntity(ref Entity entity)
		{
			try
			{
				scene.DestroyEntity(entity);
			} catch
			{
			} finally
			{
				if (entity != null)
					entity.Dispose();
				entity = null;
			}
		}

		/// <summary>
		/// For non-beard mouth types or for females, the mouth unit shows the chosen texture and
		/// the beard unit is made transparent. For males with a beard type, the mouth unit shows
		/// the normal-type mouth for the same mood and the beard unit shows the chosen texture. The
		/// units come from buildOgrePerson, so calling this before a build dereferences null.
		/// </summary>
		public override void setMouthMood(PersonManager.MouthMood mouthMood)
		{
			base.setMouthMood(mouthMood);
			var regularMouthTexture = PersonManager.Instance.mouthTexture(isMale, mouthMood, mouthType);
			var baseMouthTexture = PersonManager.Instance.mouthTexture(isMale, mouthMood, PersonManager.MouthType.normal);
			if (PersonManager.IsNonBeardMouthType(mouthType) || !isMale)
			{
				mouthUnit.SetTextureName(regularMouthTexture);
				beardUnit.SetTextureName(TRANSPARENT_TEXTURE_NAME);
			}
			else
			{
				mouthUnit.SetTextureName(baseMouthTexture);
				beardUnit.SetTextureName(regularMouthTexture);
			}
			SetSkinAndHairColour(entity);
		}
		public override void setEyeMood(PersonManager.EyesMood eyeMood)
		{
			base.setEyeMood(eyeMood);
			var eyeTexture = PersonManager.Instance.eyeTexture(isMale, eyeMood, eyeType);
			// eyesUnit is set in buildOgrePerson, so this also requires a prior build.
			eyesUnit.SetTextureName(eyeTexture);
			SetSkinAndHairColour(entity);
		}

		public override Entity getAnimatedEntity()
		{
			return entity;
		}

		private void SetSkinAndHairColour(Entity entity)
		{
			// Applies the skin colour, then the hair base and highlight colours, to the given
			// entity.
			PersonMaterialHelpers.SetEntitySkinColor(entity, skinColour);
			PersonMaterialHelpers.SetEntityHairColor(entity, hairColourBase, hairColourHighlight);
		}

		void mergeMeshes()
		{
			// The using block releases the source meshes and buffers even if createMergedMesh
			// throws.
			using (MeshCreationData meshCreation = new MeshCreationData())
			{
				readMeshData(meshCreation);
				createMergedMesh(meshCreation);
			}
		}

		private void readMeshData(MeshCreationData meshCreation)
		{
			// A mesh already in memory is reused. Otherwise it is loaded from the autodetect
			// resource group.
			meshCreation.bodyMeshPtr = MogreHelper.GetMeshPtrByName(meshTorsos) ?? MeshManager.Singleton.Load(meshTorsos, ResourceGroupManager.AUTODETECT_RESOURCE_GROUP_NAME);
			meshCreation.headMeshPtr = MogreHelper.GetMeshPtrByName(meshHead) ?? MeshManager.Singleton.Load(meshHead, ResourceGroupManager.AUTODETECT_RESOURCE_GROUP_NAME);
			meshCreation.hairMeshPtr = MogreHelper.GetMeshPtrByName(meshHair) ?? MeshManager.Singleton.Load(meshHair, ResourceGroupManager.AUTODETECT_RESOURCE_GROUP_NAME);
			meshCreation.noseMeshPtr = MogreHelper.GetMeshPtrByName(meshNose) ?? MeshManager.Singleton.Load(meshNose, ResourceGroupManager.AUTODETECT_RESOURCE_GROUP_NAME);
			meshCreation.earMeshPtr = MogreHelper.GetMeshPtrByName(meshEars) ?? MeshManager.Singleton.Load(meshEars, ResourceGroupManager.AUTODETECT_RESOURCE_GROUP_NAME);

			// The head bone comes from the body's skeleton. Its position and orientation place the
			// head, hair, nose and ears in body space.
			using (SkeletonPtr skeleton = meshCreation.bodyMeshPtr.GetSkeleton())
			{
				meshCreation.headBone = skeleton.GetBone(HEADBONE);
			}

			//vertices
			var hairMesh_sharedVertData = meshCreation.hairMeshPtr.sharedVertexData ?? meshCreation.hairMeshPtr.GetSubMesh(0).vertexData;

			// Body, head, nose and ear meshes must carry shared vertex data, or these reads
			// dereference null.
			meshCreation.bodyVertices = meshCreation.bodyMeshPtr.sharedVertexData.vertexCount;
			meshCreation.headVertices = meshCreation.headMeshPtr.sharedVertexData.vertexCount;
			meshCreation.hairVertices = hairMesh_sharedVertData.vertexCount;
			meshCreation.noseVertices = meshCreation.noseMeshPtr.sharedVertexData.vertexCount;
			meshCreation.earsVertices = meshCreation.earMeshPtr.sharedVertexData.vertexCount;

			//indices
			meshCreation.bodyIndices = 0;
			// Index counts sum over every submesh of each mesh.
			for (ushort i = 0; i < meshCreation.bodyMeshPtr.NumSubMeshes; i++)
				meshCreation.bodyIndices += GetSafeNumIndexes(meshCreation.bodyMeshPtr.GetSubMesh(i));

			meshCreation.headIndices = 0;
			for (ushort i = 0; i < meshCreation.headMeshPtr.NumSubMeshes; i++)
				meshCreation.headIndices += GetSafeNumIndexes(meshCreation.headMeshPtr.GetSubMesh(i));

			uint hairIndices = 0;
			for (ushort i = 0; i < meshCreation.hairMeshPtr.NumSubMeshes; i++)
				hairIndices += GetSafeNumIndexes(meshCreation.hairMeshPtr.GetSubMesh(i));

			uint noseIndices = 0;
			for (ushort i = 0; i < meshCreation.noseMeshPtr.NumSubMeshes; i++)
				noseIndices += GetSafeNumIndexes(meshCreation.noseMeshPtr.GetSubMesh(i));
			uint earIndices = 0;
			for (ushort i = 0; i < meshCreation.earMeshPtr.NumSubMeshes; i++)
				earIndices += GetSafeNumIndexes(meshCreation.earMeshPtr.GetSubMesh(i));

			// All parts live in one array laid out back to back. For example, with body 1000, head
			// 500, hair 300, nose 50 and ears 100 vertices, the total is 1950. The head then
			// starts at 1000, hair at 1500, nose at 1800 and ears at 1850.
			meshCreation.packedVerticesInMemory = new OgreVertexP3N3T4[meshCreation.bodyVertices + meshCreation.headVertices
				+ meshCreation.hairVertices + meshCreation.noseVertices + meshCreation.earsVertices];

			meshCreation.indexBufferInMemory = new short[
				meshCreation.bodyIndices
				+ meshCreation.headIndices
				+ hairIndices
				+ noseIndices
				+ earIndices];

			//copy VB to memory
			_readVBIntoMemory(meshCreation, meshCreation.bodyMeshPtr, 1f, new Vector3(0, 0, 0), new Vector3(0, 0, 0), Quaternion.IDENTITY, 0, 0);
			meshCreation.totalNumVertices += meshCreation.bodyVertices;
			meshCreation.totalNumIndices += meshCreation.bodyIndices;

			// The head uses the head bone's position and orientation.
			_readVBIntoMemory(meshCreation, meshCreation.headMeshPtr, 1f, new Vector3(0, 0, 0), meshCreation.headBone.Position, meshCreation.headBone.Orientation, meshCreation.totalNumVertices, meshCreation.totalNumIndices);
			meshCreation.totalNumVertices += meshCreation.headVertices;
			meshCreation.totalNumIndices += meshCreation.headIndices;

			// The hair takes the head bone's position but keeps the identity orientation.
			_readVBIntoMemoryPacked(meshCreation, hairMesh_sharedVertData, meshCreation.hairMeshPtr, 1f, new Vector3(0, 0, 0), meshCreation.headBone.Position, Quaternion.IDENTITY,
				meshCreation.totalNumVertices, meshCreation.totalNumIndices);
			meshCreation.totalNumVertices += meshCreation.hairVertices;
			meshCreation.totalNumIndices += hairIndices;

			// The nose is scaled by noseScale and shifted by NOSE_OFFSET before the head-bone
			// transform.
			_readVBIntoMemoryPacked(meshCreation, meshCreation.noseMeshPtr.sharedVertexData, meshCreation.noseMeshPtr, noseScale, this.NOSE_OFFSET, meshCreation.headBone.Position, meshCreation.headBone.Orientation,
	 meshCreation.totalNumVertices, meshCreation.totalNumIndices);
			meshCreation.totalNumVertices += meshCreation.noseVertices;
			meshCreation.totalNumIndices += noseIndices;

			_readVBIntoMemoryPacked(meshCreation, meshCreation.earMeshPtr.sharedVertexData, meshCreation.earMeshPtr, 1f, new Vector3(0, 0, 0), meshCreation.headBone.Position, meshCreation.headBone.Orientation,
									meshCreation.totalNumVertices, meshCreation.totalNumIndices);
			meshCreation.totalNumVertices += meshCreation.earsVertices;
			meshCreation.totalNumIndices += earIndices;

			// Hair vertex data is released here. The mesh pointers are released by
			// MeshCreationData.Dispose.
			hairMesh_sharedVertData.Dispose();
		}

		private uint GetSafeNumIndexes(SubMesh subMesh)
		{
            using (var indexBuffer = subMesh.indexData.indexBuffer)
            {
                // The index buffer handle is disposed once its count is read.
                return indexBuffer.NumIndexes;
            }
		}

		void buildTextures()
		{
			// Stored so DeleteCurrent can remove the texture later.
			textureMergedBody = id + "_merged_body";

			// With 512, the atlas tiles start at these offsets: torso (0,0), legs (256,0), feet
			// (256,128), hands (384,128) and hair decal (0,256). These offsets match the
			// coordinate remap in _getPagedTextureCoordinates.
			int textSize = 512;
			//body
			{
				TiledTextureBlit tiledTextureBlit = new TiledTextureBlit(textureMergedBody, textSize, textSize);
				//Torsos placement

				tiledTextureBlit.AddTexture(textureTorsos, "shared", 0, 0);
				tiledTextureBlit.AddTexture(textureLegs, "shared", textSize / 2, 0);
				tiledTextureBlit.AddTexture(textureFeet, "shared", textSize / 2, textSize / 4);
				tiledTextureBlit.AddTexture(textureHands, "shared", 3 * textSize / 4, textSize / 4);

				tiledTextureBlit.AddTexture(textureHairDecal, "shared", 0, textSize / 2);

				// The runtime texture is requested, and its handle is released at once without
				// being kept.
				using (tiledTextureBlit.GetRuntimeTexture())
				{
				}
			}
		}

		/// <summary>
		/// The first submesh to claim a vertex keeps it. Repeating the same name changes nothing. A
		/// different name throws, so the submeshes may not share vertices.
		/// </summary>
		private void _updateSubmeshIndexLimits(MeshCreationData meshCreation, string pSubmeshName, uint pVertexIndex)
		{
			if (meshCreation.vertexIndex2SubmeshName.ContainsKey(pVertexIndex))
			{
				if (meshCreation.vertexIndex2SubmeshName[pVertexIndex] != pSubmeshName)
				{
					throw new Exception("CharacterMeshOptimizer:: vertex was already assigned to different submesh!");
				}
			} else
			{
				meshCreation.vertexIndex2SubmeshName.Add(pVertexIndex, pSubmeshName);
			}
		}

		/// <summary>
		/// Moves a vertex's original UV into its part's tile of the atlas. For example, torso (0.4,
		/// 0.6) becomes (0.2, 0.3), legs (0.4, 0.6) becomes (0.7, 0.15), and hands (1, 1) becomes
		/// (1.0, 0.5).
		/// </summary>
		private OgreVertexT4 _getPagedTextureCoordinates(MeshCreationData meshCreation, uint pVertexIndex, OgreVertexT2 pOldTextureCoordinates)
		{
			OgreVertexT4 res;
			string submeshname = SKIN_SUBMESH_NAME;
			// TryGetValue sets submeshname to null when the index is absent, so unmapped vertices
			// reach the final else branch.
			meshCreation.vertexIndex2SubmeshName.TryGetValue(pVertexIndex, out submeshname);

			if (submeshname == TORSO_SUBMESH_NAME)
			{
				res.x = pOldTextureCoordinates.x * (1f) * 0.5f;
				res.y = pOldTextureCoordinates.y * (1f) * 0.5f;
				res.z = MATERIAL_OUTOFBOUNDS;
				res.w = MATERIAL_OUTOFBOUNDS;
			} else if (submeshname == LEGS_SUBMESH_NAME)
			{
				res.x = pOldTextureCoordinates.x * (1f) * 0.5f + 0.5f;
				res.y = pOldTextureCoordinates.y * (1f) * 0.25f;
				res.z = MATERIAL_OUTOFBOUNDS;
				res.w = MATERIAL_OUTOFBOUNDS;
			} else if (submeshname == HAIR_SUBMESH_NAME)
			{
				res.x = pOldTextureCoordinates.x * (1f) * 0.5f;
				res.y = pOldTextureCoordinates.y * (1f) * 0.5f + 0.5f;
				// Hair keeps its original UV in z and w alongside its atlas position.
				res.z = pOldTextureCoordinates.x;
				res.w = pOldTextureCoordinates.y;
			} else if (submeshname == FEET_SUBMESH_NAME)
			{
				res.x = pOldTextureCoordinates.x * (1f) * 0.25f + 0.5f;
				res.y = pOldTextureCoordinates.y * (1f) * 0.25f + 0.25f;
				res.z = MATERIAL_OUTOFBOUNDS;
				res.w = MATERIAL_OUTOFBOUNDS;
			} else if (submeshname == HANDS_SUBMESH_NAME)
			{
				res.x = pOldTextureCoordinates.x * (1f) * 0.25f + 0.75f;
				res.y = pOldTextureCoordinates.y * (1f) * 0.25f + 0.25f;
				res.z = MATERIAL_OUTOFBOUNDS;
				res.w = MATERIAL_OUTOFBOUNDS;
			} else if (submeshname == EYES_SUBMESH_NAME)
			{
				// Eyes and mouth keep their unscaled UV and are marked through z and w instead of
				// an atlas tile.
				res.x = pOldTextureCoordinates.x * (1);
				res.y = pOldTextureCoordinates.y * (1);
				res.z = MATERIAL_OUTOFBOUNDS;
				res.w = MATERIAL_ISFACE;
			} else if (submeshname == MOUTH_SUBMESH_NAME)
			{
				res.x = pOldTextureCoordinates.x * (1);
				res.y = pOldTextureCoordinates.y * (1);
				res.z = MATERIAL_ISBEARD;
				res.w = MATERIAL_ISFACE;
			} else
			{
				// Vertices with no known submesh all sample the single point (1, 1).
				res.x = 1f;
				res.y = 1f;
				res.z = MATERIAL_OUTOFBOUNDS;
				res.w = MATERIAL_OUTOFBOUNDS;
			}
			return res;
		}
	}
}
