/*
 * Identifies a mesh placed in the pathfinding scene by a process-wide counter index, a file name
 * and its placement; equality and hashing use only the index. Create has the Pathfinder build the
 * transformed geometry, returned through out parameters, then assigns the next index. After
 * deserialization the counter is raised past the restored index, so new meshes do not reuse it.
 */
using System.Collections.Generic;
using Mogre;
using System;
using System.Runtime.Serialization;

namespace Seltalia.Pathfinding
{
	[Serializable]
	public class SceneMesh : IDisposable
	{
		private static uint MeshCounter = 0;

		public readonly uint MeshIndex;
		public readonly string FileName;
		public readonly Vector3 Position;
		public readonly Quaternion Orientation;

		/// <summary>
		/// Name of the debug entity drawn for this mesh, set by NodeManager.DEBUG_ShowMesh.
		/// </summary>
		public string debugSceneNodeName;

		public static SceneMesh Create(Pathfinder pathfinder, string meshName, Vector3 translation, Quaternion orientation, out Vector3[] vertices, out List<uint[]> indices, out AxisAlignedBox boundingBox)
		{
			pathfinder.CreateAreaFromMesh(meshName, translation, orientation, out vertices, out indices, out boundingBox);

			return new SceneMesh(MeshCounter++, meshName, translation, orientation);
		}

		private SceneMesh(uint meshIndex, string meshName, Vector3 translation, Quaternion orientation)
		{
			MeshIndex = meshIndex;
			FileName = meshName;
			this.Position = translation;
			this.Orientation = orientation;
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			if (MeshCounter <= MeshIndex)
			{
				MeshCounter = MeshIndex + 1;
			}
		}

		#region IDisposable
		public void Dispose()
		{
		}
		#endregion

		#region Equality operations
		/// <summary>
		/// Two instances with the same index are equal even if their file or placement differ.
		/// </summary>
		public override bool Equals(object obj)
		{
			var mesh = obj as SceneMesh;
			if (mesh == null)
			{
				return false;
			}
			return MeshIndex.Equals(mesh.MeshIndex);
		}

		public override int GetHashCode()
		{
			return MeshIndex.GetHashCode();
		}
		#endregion
	}
}
