/*
 * Base class for chart geometry that is built lazily. Subclasses produce meshes in MakeMeshes, and
 * Commit turns them into entities attached to the scene node that ChartManager assigned. A dirty
 * flag limits rebuilds to charts that changed and are visible. ClearNode removes the previous
 * entities and their meshes before each rebuild. Mesh, entity and node names all derive from the
 * type name plus a per-instance id, so they stay unique in the shared managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mogre;
using Seltalia.MogreUtil.Materials;

namespace Seltalia.MogreUtil.Visual.Chart
{
	public abstract class ChartMesh
	{
		#region STATICS
		
		protected const string STANDARD_MATERIAL_NAME = "colorModulated";
		
		/// <summary>
		/// Shared by all instances so that each chart gets a distinct id.
		/// </summary>
		private static int counter = 0;
		
		#endregion
		
		#region VARIABLE MEMBERS
		
		internal SceneNode node;
		internal List<Entity> entities = new List<Entity>();
		protected int id;
		protected bool isDirty = true;
		private string typeName;
		private bool visible = true;
		
		/// <summary>
		/// x and y start at opposite extremes so the first CheckBounding call replaces them; z
		/// stays fixed at -1..1.
		/// </summary>
		protected Vector3 boundMin = new Vector3(float.MaxValue, float.MaxValue, -1);
		protected Vector3 boundMax = new Vector3(float.MinValue, float.MinValue, 1);
		
		#endregion
		
		#region Accessors
		
		public bool Visible
		{
			set
			{
				// Applies to existing entities at once; entities built later by Commit start
				// visible, which fits because Commit only runs while the chart is visible.
				visible = value;
				foreach (Entity entity in entities)
		            entity.Visible = value;
			}
			get
			{
				return visible;
			}
		}
		
		#endregion

		#region CONSTRUCTION / DESTRUCTION

		protected ChartMesh(string typeName)
		{
			this.typeName = typeName;
			this.id = counter++;
		}
		
		#endregion

		#region ABSTRAKT METHODS
		
		protected abstract List<MeshPtr> MakeMeshes();
		
		public abstract float GetMaximumOverlap();
		
		#endregion
		
		#region PIPELINE
		
		internal void Commit()
		{
			// A hidden chart keeps its dirty flag, so it is rebuilt at the first commit after it
			// becomes visible again.
			if (!isDirty || !visible)
				return;
		
			ClearNode();
			List<MeshPtr> meshPtrs = MakeMeshes();
			try
			{
				for (int i = 0; i < meshPtrs.Count; i++)
				{
					if (meshPtrs[i] != null)
					{
						// Each mesh is registered under GetName(i), and the entity finds it by
						// that name; node must already be set by ChartManager.AddChart.
						entities.Add(ChartManager.Instance.SceneManager.CreateEntity("Entity_" + GetName(i), GetName(i)));
						node.AttachObject(entities[i]);
					}
				}
			}
			finally
			{
				// Only the local handles are released; the meshes stay registered with MeshManager
				// until ClearNode removes them by name.
				foreach (MeshPtr meshPtr in meshPtrs)
				{
					if (meshPtr != null)
						meshPtr.Dispose();
				}
			}
			
			isDirty = false;
		}
		
		#endregion
				
		#region MESHMAKING

		protected MeshPtr CreatePlane(Vector2 min, Vector2 max, MaterialWrapper material, float height, int meshIndex)
		{
			MeshPtr resultPtr;
			try
			{
				// Four vertices, each holding a position followed by texture coordinates.
				using (MeshBuilderHelper bp = new MeshBuilderHelper(GetName(meshIndex), ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME, false, 0, 4))
				{
				    VertexElement size = bp.AddElement(VertexElementType.VET_FLOAT3, VertexElementSemantic.VES_POSITION);
				    bp.AddElement(VertexElementType.VET_FLOAT2, VertexElementSemantic.VES_TEXTURE_COORDINATES);
				    bp.CreateVertexBuffer(4, HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY);
					//Create Plane
					bp.SetVertFloat(0, 0, min.x, min.y, height);
					// size.Size is the byte size of the position element, used as the offset of
					// the texture coordinates inside each vertex.
					bp.SetVertFloat(0, size.Size, 1, 1);
					bp.SetVertFloat(1, 0, max.x, min.y, height);
					bp.SetVertFloat(1, size.Size, 0, 1);
					
					bp.SetVertFloat(2, 0, max.x, max.y, height);
					bp.SetVertFloat(2, size.Size, 0, 0);
					bp.SetVertFloat(3, 0, min.x, max.y, height);
					bp.SetVertFloat(3, size.Size, 1, 0);
					
					// Two triangles, (0,1,2) and (0,2,3), counter-clockwise seen from +z when min
					// lies below and left of max.
					bp.CreateIndexBuffer(2, HardwareIndexBuffer.IndexType.IT_16BIT, HardwareBuffer.Usage.HBU_STATIC_WRITE_ONLY);
					bp.SetIndex16bit(0, 0, 1, 2);
					bp.SetIndex16bit(1, 0, 2, 3);
					
					resultPtr = bp.Load(material.MaterialName);
					// The bounds span from z = 0 to height, so the quad is covered whichever sign
					// height has.
					resultPtr._setBounds(new AxisAlignedBox(new Vector3(min.x, min.y, System.Math.Min(0, height)), new Vector3(max.x, max.y, System.Math.Max(0, height))));
				}
			}
			catch (Exception e)
			{
				Seltalia.Util.LogSystem.Logging.Error(e, "failed to create a plane -> ChartMesh.CreatePlane");
				// The failure is logged and null returned; callers skip null meshes.
				return null;
			}
			return resultPtr;
		}
		
		#endregion

		#region UTIL
		
		internal string GetName(int index)
		{
			// Example: type "LineChart", id 3 and index 0 give "LineChart_ChartMesh3_0".
			return typeName + "_ChartMesh" + id + "_" + index;
		}

		public override string ToString()
		{
			return GetName(0);
		}
		
		private void ClearNode()
		{
			while (this.entities.Count > 0)
	        {
	            Entity currentEntity = this.entities[0];
	            using (MeshPtr meshPointer = currentEntity.GetMesh())
	            {
	                // The mesh is removed from MeshManager so a rebuild can register a new mesh
	                // under the same name.
	                MeshManager.Singleton.Remove(meshPointer.Name);
	            }
	            ChartManager.Instance.SceneManager.DestroyEntity(currentEntity);
	            currentEntity.Dispose();
	            this.entities.RemoveAt(0);
	        }
			if(node != null)
				node.DetachAllObjects();
		}
		
		public virtual void Dispose()
		{ 
			// RemoveChart destroys the node and nulls it first, so ClearNode afterwards only
			// destroys entities and meshes.
			ChartManager.Instance.RemoveChart(this);
			ClearNode();
		}
		
		#endregion
	}
}
