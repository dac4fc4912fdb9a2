/*
 * Maintains a grid of LogicNode walk points built from meshes. Adding a mesh samples the grid
 * points that lie inside its triangles. It then creates a node at each point, or adds the mesh as
 * an owner of a node already there, and links nodes up to one diagonal step apart. Removing a mesh
 * drops its owner references, deletes nodes left with no owner, and unlinks them from their
 * neighbours. Heights are interpolated over each node's triangles, and FindNearestNode searches
 * outward in square rings from a grid cell. The DEBUG-conditional methods create and destroy Ogre
 * scene nodes for visualisation, tracked by entity name in debugSceneNodes.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using Mogre;
using System.Drawing;
using System.IO;

namespace Seltalia.Pathfinding
{
	/*
	 * NodeManager:
	 *  - Creates, enumerates, removes and handles nodes
	 */
	[Serializable]
	public class NodeManager : IDisposable
	{
		/// <summary>
		/// Static counter appended to "wired_mesh_" so each debug entity created in the process
		/// gets a distinct name.
		/// </summary>
		private static int meshcounter = 0;
		/// <summary>
		/// Set by DEBUG_ShowWalkableMeshes; DEBUG_ShowMesh and DEBUG_HideMesh act only when both
		/// this and SHOWWALKABLE_MESHES are true.
		/// </summary>
		private bool showWalkableMesh;

		#region Fields
		private bool SHOWWALKABLE_MESHES;
		private bool SHOWWALKABLE_NODES;
		/// <summary>
		/// Gates the neighbour-link part of DEBUG_ShowNode.
		/// </summary>
		private bool SHOWWALKABLE_LINKS = true;
		private SceneNodeMap m_NodeMap;
		public SceneNodeMap NodeMap
		{
			get { return m_NodeMap; }
		}

		private List<SceneMesh> m_SceneMeshList = new List<SceneMesh>();
		public List<SceneMesh> MeshList
		{
			get { return m_SceneMeshList; }
		}

		/// <summary>
		/// Every weight passed to SetWeight, grouped by the node that received it; entries are only
		/// appended here and are cleared by Dispose.
		/// </summary>
		public Dictionary<LogicNode, List<AstarWeight>> WeightList = new Dictionary<LogicNode, List<AstarWeight>>();

		/// <summary>
		/// Maps debug entity name to the scene node holding that entity; created on first use.
		/// </summary>
		private Dictionary<string, SceneNode> debugSceneNodes;
		private Pathfinder m_pathFinder;
		#endregion

		/// <summary>
		/// The grid spans min to max; FindNearestNode throws for positions that snap outside this
		/// range.
		/// </summary>
		public NodeManager(Pathfinder pathfinder, Vector3 min, Vector3 max)
		{
			m_pathFinder = pathfinder;

			m_NodeMap = new SceneNodeMap(min, max);
		}

		#region IDisposable
		/// <summary>
		/// Disposes meshes and the node map and clears the weights; debugSceneNodes is left as it
		/// is.
		/// </summary>
		public virtual void Dispose()
		{
			foreach (SceneMesh mesh in m_SceneMeshList)
			{
				mesh.Dispose();
			}
			m_SceneMeshList.Clear();

			if (m_NodeMap != null)
			{
				m_NodeMap.Dispose();
			}

			WeightList.Clear();
		}
		#endregion

		#region DEBUG

		[Conditional("DEBUG")]
		public void DEBUG_ShowWalkableMeshes()
		{
			if (debugSceneNodes == null)
				debugSceneNodes = new Dictionary<string, SceneNode>();

			showWalkableMesh = true;

			foreach (SceneMesh mesh in m_SceneMeshList)
			{
			}
		}

		[Conditional("DEBUG")]
		public void DEBUG_HideWalkableMeshes()
		{
			this.showWalkableMesh = false;

			foreach (SceneNode node in this.debugSceneNodes.Values)
			{
				DEBUG_RemoveSceneNode(node);
			}

			debugSceneNodes.Clear();
		}

		/// <summary>
		/// Attached objects are detached and destroyed from the last index down, so the indices not
		/// yet visited stay valid. The node is then unlinked from its parent and destroyed.
		/// </summary>
		private void DEBUG_RemoveSceneNode(SceneNode sceneNode)
		{
			SceneManager sceneMgr = DEBUG_GetSceneManager();
			SceneNode.ObjectIterator iter = sceneNode.GetAttachedObjectIterator();
			// Detach from parent and destroy
			int count = sceneNode.NumAttachedObjects();
			for (int cnt = count - 1; cnt >= 0; --cnt)
			{
				MovableObject obj = sceneNode.GetAttachedObject((ushort)cnt);
				sceneNode.DetachObject(obj);
				sceneMgr.DestroyMovableObject(obj);
			}
			sceneNode.Parent.RemoveChild(sceneNode);
			sceneMgr.DestroySceneNode(sceneNode);
			sceneNode.Dispose();
			sceneNode = null;
		}

		[Conditional("DEBUG")]
		private void DEBUG_ShowMesh(SceneMesh mesh)
		{
			if (!SHOWWALKABLE_MESHES || !this.showWalkableMesh) return;

			SceneManager sceneMgr = DEBUG_GetSceneManager();
			if (sceneMgr == null) return;
			// The counter-based entity name is stored on the mesh so DEBUG_HideMesh can find the
			// scene node again.
			Entity mesh_entity = sceneMgr.CreateEntity("wired_mesh_" + meshcounter++.ToString(), mesh.FileName);
			mesh.debugSceneNodeName = mesh_entity.Name;
			mesh_entity.SetMaterialName("mymat/test");
			SceneNode sceneNode = sceneMgr.RootSceneNode.CreateChildSceneNode();
			// Raised 10 units on y above the mesh placement.
			sceneNode.Translate(mesh.Position + new Vector3(0, 10, 0));
			sceneNode.Rotate(mesh.Orientation);
			sceneNode.AttachObject(mesh_entity);
			if (this.debugSceneNodes == null)
				this.debugSceneNodes = new Dictionary<string, SceneNode>();
			this.debugSceneNodes.Add(mesh_entity.Name, sceneNode);
		}

		[Conditional("DEBUG")]
		private void DEBUG_HideMesh(SceneMesh mesh)
		{
			if (!SHOWWALKABLE_MESHES || !this.showWalkableMesh) return;

			SceneManager sceneMgr = DEBUG_GetSceneManager();
			if (sceneMgr == null) return;
			string node_name = mesh.debugSceneNodeName;
			SceneNode sceneNode;
			// Returns quietly when the mesh was never shown or its node is no longer tracked.
			if (string.IsNullOrEmpty(node_name) || !this.debugSceneNodes.TryGetValue(node_name, out sceneNode))
				return;

			DEBUG_RemoveSceneNode(sceneNode);
			this.debugSceneNodes.Remove(node_name);
		}

		[Conditional("DEBUG")]
		private void DEBUG_ShowNodes()
		{
			LogicNode[,] m_NodeMap = this.NodeMap.NodeMap;
			LogicNode currnode;
			int max_x = m_NodeMap.GetUpperBound(0), max_y = m_NodeMap.GetUpperBound(1);
			for (int px = m_NodeMap.GetLowerBound(0); px <= max_x; px++)
			{
				for (int py = m_NodeMap.GetLowerBound(1); py <= max_y; py++)
				{
					currnode = m_NodeMap[px, py];
				}
			}
		}

		[Conditional("DEBUG")]
		private void DEBUG_ShowNode(LogicNode node)
		{
			// Names are taken from meshcounter before the SHOWWALKABLE_LINKS check, so the counter
			// advances even when links are off.
			string entity_name = "wired_mesh_" + meshcounter++.ToString();
			Vector3 location = GetWorldPosition(node, Vector3.ZERO);

			if (!SHOWWALKABLE_LINKS) return;

			foreach (LogicNode neigh in node.Neighbours)
			{
				string link_entity_name = "wired_mesh_" + meshcounter++.ToString();
				Vector3 diff = neigh.Position - node.Position;
				diff.Normalise();
				// Each link position lies 2.5 units from the node toward the neighbour, with y
				// from the terrain height there.
				Vector3 link_location = GetWorldPosition(node, diff * 2.5f);
			}
		}

		[Conditional("DEBUG")]
		public void ShowArrow(Vector3 position, Vector3 direction, string name)
		{
			SceneManager sceneMgr = DEBUG_GetSceneManager();
			if (sceneMgr == null) return;
			// name is both the entity name and the debugSceneNodes key, so it must be unique;
			// Dictionary.Add throws on a duplicate key.
			Entity node_entity = sceneMgr.CreateEntity(name, "overhead_symbol.mesh");
			node_entity.SetMaterialName("mymat/test");
			SceneNode node_debug_node = sceneMgr.RootSceneNode.CreateChildSceneNode();
			node_debug_node.Translate(position + new Vector3(0, 5, 0));
			node_debug_node.Scale(Vector3.UNIT_SCALE * 0.25f);
			node_debug_node.Rotate(direction.GetRotationTo(Vector3.UNIT_Y));
			node_debug_node.AttachObject(node_entity);
			if (this.debugSceneNodes == null)
				this.debugSceneNodes = new Dictionary<string, SceneNode>();
			this.debugSceneNodes.Add(node_entity.Name, node_debug_node);
		}

		/// <summary>
		/// Finds the scene manager named "SceneManager_CLIENT" and caches it in
		/// Pathfinder.SceneManager. If none has that name the result stays null, and the show and
		/// hide helpers return early.
		/// </summary>
		private static SceneManager DEBUG_GetSceneManager()
		{
			if (Pathfinder.SceneManager == null)
			{
				SceneManagerEnumerator.SceneManagerIterator it = Root.Singleton.GetSceneManagerIterator();
				while (it.MoveNext())
				{
					if (it.Current.Name == "SceneManager_CLIENT")
						Pathfinder.SceneManager = it.Current;

				}
			}
			return Pathfinder.SceneManager;
		}



		#endregion

		/// <summary>
		/// Snaps to the nearest node, then asks the two-argument overload for the terrain height at
		/// the original x and z. The caller's y is added on top of that height. Returns the input
		/// unchanged when no node is found.
		/// </summary>
		public Vector3 GetWorldPosition(Vector3 position)
		{
			float distance;
			LogicNode nearest = FindNearestNode(position, out distance);
			if (nearest == null) return position;
			return GetWorldPosition(nearest, position - nearest.Position) + new Vector3(0, position.y, 0);
		}

		public Vector3 GetWorldPosition(LogicNode node, Vector3 offset)
		{
			Vector3 v = new Vector3(node.Position.x + offset.x, 0, node.Position.z + offset.z);
			float y = float.MinValue;

			if (node == null || node.m_nt == NodeType.OUT_OF_GRID) return v;
			// Duplicates in meshTriList are dropped so each triangle is tested once.
			List<MeshTriangle> triangleList = new List<MeshTriangle>();
			if (node.meshTriList != null)
			{
				foreach (MeshTriangle tri in node.meshTriList)
				{
					if (triangleList.Contains(tri)) continue;
					triangleList.Add(tri);
				}
			}

			float g = 0;
			float[,] m = new float[3, 2];
			float det, det2, det3;
			bool skip = true;
			foreach (MeshTriangle tri in triangleList)
			{
				if (Mogre.Math.PointInTri2D(new Vector2(v.x, v.z), new Vector2(tri.vert1.x, tri.vert1.z), new Vector2(tri.vert2.x, tri.vert2.z), new Vector2(tri.vert3.x, tri.vert3.z)))
				{
					m = new float[3, 2];
					// Gaussian elimination solves (v - v1) = g(v2 - v1) + f(v3 - v1) in x and z,
					// pivoting on the x difference of edge v1 to v2; g and f then interpolate y.
					// Example: v1 (0,0,0), v2 (1,5,0), v3 (0,9,1), point x 0.5, z 0.5 gives g 0.5,
					// f 0.5 and h = 0 + 2.5 + 4.5 = 7.
					if (tri.vert2.x - tri.vert1.x != 0)
					{
						# region calculations for normal solving
						/*
							| x - x1  x2 - x1  x3 - x1 |
						det=| y - y1  y2 - y1  y3 - y1 |/(x2 - x1)
							| d - d1  d2 - d1  d3 - d1 |
						*/
						#endregion
						m[0, 0] = tri.vert2.x - tri.vert1.x;
						m[0, 1] = tri.vert2.z - tri.vert1.z;
						m[1, 0] = tri.vert3.x - tri.vert1.x;
						m[1, 1] = tri.vert3.z - tri.vert1.z;
						m[2, 0] = v.x - tri.vert1.x;
						m[2, 1] = v.z - tri.vert1.z;
						det = m[0, 0];
						m[1, 0] /= det;
						m[2, 0] /= det;
						m[0, 0] = 1;
						det2 = m[0, 1];
						m[1, 1] -= det2 * m[1, 0];
						m[2, 1] -= det2 * m[2, 0];
						m[0, 1] = 0;

						det3 = m[1, 1];
						m[2, 1] /= det3;
						m[1, 1] = 1;
						det2 = m[1, 0];
						m[2, 0] -= det2 * m[2, 1];
						m[1, 0] = 0;

						g = m[2, 0];

						float f = m[2, 1];

						float h = tri.vert1.y + g * (tri.vert2.y - tri.vert1.y) + f * (tri.vert3.y - tri.vert1.y);

						// Starting from float.MinValue, the first containing triangle always sets
						// y and later ones only raise it, so overlapping triangles yield the
						// highest surface.
						if (y <= h) y = h;
					}
					else
					{
						m[0, 1] = tri.vert2.x - tri.vert1.x;
						m[0, 0] = tri.vert2.z - tri.vert1.z;
						m[1, 1] = tri.vert3.x - tri.vert1.x;
						m[1, 0] = tri.vert3.z - tri.vert1.z;
						m[2, 1] = v.x - tri.vert1.x;
						m[2, 0] = v.z - tri.vert1.z;
						det = m[0, 0];
						m[1, 0] /= det;
						m[2, 0] /= det;
						m[0, 0] = 1;
						det2 = m[0, 1];
						m[1, 1] -= det2 * m[1, 0];
						m[2, 1] -= det2 * m[2, 0];
						m[0, 1] = 0;
						det3 = m[1, 1];
						float x;
						m[2, 1] /= det3;
						m[1, 1] = 1;
						det2 = m[1, 0];
						m[2, 0] -= det2 * m[2, 1];
						m[1, 0] = 0;

						x = m[2, 1];

						g = m[2, 0];

						float h = tri.vert1.y + g * (tri.vert2.y - tri.vert1.y) + x * (tri.vert3.y - tri.vert1.y);

						if (y <= h) y = h;
					}
					skip = false;
				}
			}

			// No triangle contains the point, so y becomes the mean of the triangles' centroid
			// heights. Example: centroids at heights 2 and 4 give 3.
			if (skip)
			{
				float tmpy = 0;
				foreach (MeshTriangle tri in triangleList)
				{
					tmpy += (tri.vert1.y + tri.vert2.y + tri.vert3.y) / 3;
				}
				y = tmpy / triangleList.Count;
			}
			v.y = y;
			return v;
		}

		/// <summary>
		/// The mesh is listed before its nodes are built; newNodes and newConnections report only
		/// what this call created.
		/// </summary>
		internal void AddMesh(SceneMesh mesh, Vector3[] vertices, List<uint[]> indices, AxisAlignedBox boundingBox, out List<LogicNode> newNodes, out List<KeyValuePair<Vector3, Vector3>> newConnections)
		{
			m_SceneMeshList.Add(mesh);
			AddMeshNodes(mesh, vertices, indices, boundingBox, out newNodes, out newConnections);
		}

		/// <summary>
		/// Walks the same grid points AddMeshNodes produced, so vertices, indices and box must be
		/// the ones used when the mesh was added.
		/// </summary>
		internal void RemoveMesh(SceneMesh mesh, Vector3[] vertices, List<uint[]> indices, AxisAlignedBox boundingBox)
		{
			LogicNode node;
			foreach (Point position in EnumerateMeshLogicNodes(vertices, indices, boundingBox))
			{
				node = null;
				node = NodeMap.GetByWPos(position.X, position.Y);
				// A missing node ends the whole method, which also skips removing the mesh from
				// MeshList.
				if (node == null) return;
				node.RemoveOwnerReference(mesh);
				// Only nodes with no owner left are removed, so points shared with other meshes
				// survive. A removed node's links are cut on the neighbour side, and its own list
				// is then dropped.
				if (node.OwnerCount <= 0)
				{
					NodeMap.RemoveNode(node);

					if (node.Neighbours == null) continue;
					var nodes = node.Neighbours;
					foreach (LogicNode neighbour in nodes)
					{
						neighbour.RemoveNeighbour(node);
					}
					node.Neighbours = null;
				}
			}
			if (!MeshList.Remove(mesh))
			{
				Seltalia.Util.LogSystem.Logging.Warn("Possible error: Wasn't able to remove the mesh '{0}'", mesh.FileName);
			}
		}

		public void SetWeight(LogicNode receiver, long _start, long _end)
		{
			//the weight will only '_change' the current weight by a certain amount
			AstarWeight weight = new AstarWeight(_start, _end, m_pathFinder.CurrentTime);
			receiver.SetWeight(weight);

			//adding it to a list, so that the weight can decrease over time;
			if (!WeightList.ContainsKey(receiver))
				WeightList.Add(receiver, new List<AstarWeight>());
			WeightList[receiver].Add(weight);
		}

		/// <summary>
		/// Snaps pos to the grid and converts it to cell indices by GridResolution. Example:
		/// minimum x 0 and resolution 2 map grid x 6 to column 3. The cell's node is returned if
		/// present; otherwise rings are searched. distance is measured in x and z to the snapped
		/// position, not to the original pos.
		/// </summary>
		public LogicNode FindNearestNode(Vector3 pos, out float distance)
		{
			LogicNode nearest = null;
			distance = float.PositiveInfinity;
			LogicNode[,] map = NodeMap.NodeMap;
			pos = NodeMap.GetNearestGridPos(pos);
			if (pos.x < NodeMap.Bounds.Minimum.x || pos.x > NodeMap.Bounds.Maximum.x
				|| pos.z < NodeMap.Bounds.Minimum.z || pos.z > NodeMap.Bounds.Maximum.z)
			{
				throw new Exception("Position is out of bounds.");
			}

			int nodePosX = (int)((pos.x - NodeMap.Bounds.Minimum.x) / SceneNodeMap.GridResolution);
			int nodePosZ = (int)((pos.z - NodeMap.Bounds.Minimum.z) / SceneNodeMap.GridResolution);

			nearest = map[nodePosX, nodePosZ];
			if (nearest != null)
			{
				distance = Distance2D(nearest.Position, pos);
				return nearest;
			}

			int step = 0;
			// The larger grid side is enough rings to reach every cell from any start cell.
			int maxStep = System.Math.Max(map.GetLength(0), map.GetLength(1));
			while (step < maxStep)
			{
				++step;
				// Each ring of radius step is four sides of step*2 cells, each starting at a
				// corner: +x from (-step,-step), +z from (step,-step), -x from (step,step), -z
				// from (-step,step). The first node found ends the search, so ties go to the
				// earlier side.
				if (ProcessSide(map, nodePosX, nodePosZ, -step, -step, 1, 0, step * 2, out nearest))
				{
					break;
				}
				if (ProcessSide(map, nodePosX, nodePosZ, step, -step, 0, 1, step * 2, out nearest))
				{
					break;
				}
				if (ProcessSide(map, nodePosX, nodePosZ, step, step, -1, 0, step * 2, out nearest))
				{
					break;
				}
				if (ProcessSide(map, nodePosX, nodePosZ, -step, step, 0, -1, step * 2, out nearest))
				{
					break;
				}
			}

			if (nearest != null)
			{
				distance = Distance2D(nearest.Position, pos);
				return nearest;
			}
			return null;
		}

		/// <summary>
		/// Walks count cells from (startX+ofsX, startY+ofsY) in direction (stepX, stepY) and
		/// returns the first non-null node. A side lying wholly outside on its fixed axis is
		/// skipped. Otherwise the start is clamped into range and count shortened.
		/// </summary>
		private bool ProcessSide(LogicNode[,] map, int startX, int startY, int ofsX, int ofsY, int stepX, int stepY, int oricount, out LogicNode nearest)
		{
			int x = startX + ofsX;
			int y = startY + ofsY;
			int count = oricount;

			int maxX = map.GetLength(0);
			int maxY = map.GetLength(1);

			if ((stepX <= 0 && x < 0) || (stepX >= 0 && x >= maxX))
			{
				nearest = null; return false;
			}
			if ((stepY <= 0 && y < 0) || (stepY >= 0 && y >= maxY))
			{
				nearest = null; return false;
			}
			// Example: start x -3, count 6, moving +x covers -3..2; after clamping, x is 0 and
			// count 3, covering 0..2.
			if (x < 0) { count += x; x = 0; }
			if (y < 0) { count += y; y = 0; }
			if (x >= maxX) { count -= x - maxX; x = maxX; }
			if (y >= maxY) { count -= y - maxY; y = maxY; }

			int checkx = x + (count - 1) * stepX;
			int checky = y + (count - 1) * stepY;
			if (checkx < 0) count += checkx;
			if (checky < 0) count += checky;
			if (checkx >= maxX) count -= checkx - maxX;
			if (checky >= maxY) count -= checky - maxY;

			while (count > 0)
			{
				// Cells that still fall outside the array after clamping are treated as empty.
				if (x >= 0 && y >= 0 && x < map.GetLength(0) && y < map.GetLength(1))
				{
					nearest = map[x, y];
				}
				else
				{
					nearest = null;
				}

				if (nearest != null)
				{
					return true;
				}

				x += stepX;
				y += stepY;
				--count;
			}

			nearest = null;
			return false;
		}

		/// <summary>
		/// Only builds the SceneMesh and its transformed geometry; the outputs must then go to
		/// AddMesh to enter the grid.
		/// </summary>
		public SceneMesh CreateMeshFromFile(string fileName, Vector3 translation, Quaternion orientation, out Vector3[] vertices, out List<uint[]> indices, out AxisAlignedBox boundingBox)
		{
			return SceneMesh.Create(this.m_pathFinder, fileName, translation, orientation, out vertices, out indices, out boundingBox);
		}

		/// <summary>
		/// Each sampled point becomes a new node, or gains this mesh as an owner. Links then run
		/// only from new nodes to this mesh's nodes with squared x-z distance below 2.01 times
		/// resolution squared. Example: an axis neighbour at res² and a diagonal at 2·res² pass,
		/// but a cell two steps away at 4·res² does not.
		/// </summary>
		private void AddMeshNodes(SceneMesh mesh, Vector3[] vertices, List<uint[]> indices, AxisAlignedBox boundingBox, out List<LogicNode> newNodes, out List<KeyValuePair<Vector3, Vector3>> newConnections)
		{
			newNodes = new List<LogicNode>();
			newConnections = new List<KeyValuePair<Vector3, Vector3>>();
			List<LogicNode> currentMeshNodes = new List<LogicNode>();
			foreach (Point position in EnumerateMeshLogicNodes(vertices, indices, boundingBox))
			{
				int pX = position.X;
				int pZ = position.Y;
				LogicNode node = NodeMap.GetByWPos(pX, pZ);
				if (node == null) //create new logicnodes
				{
					// The new node starts at y 0 and keeps the mesh triangles found within one
					// grid cell of its point.
					var newNode = new LogicNode(this.m_pathFinder, mesh, pX, 0, pZ, TriRegionTester.FindTrisInArea(new Vector2(pX, pZ), SceneNodeMap.GridResolution, vertices, indices));

					AddNode(newNode);

					newNodes.Add(newNode);

					currentMeshNodes.Add(newNode);
				}
				else //existing node, so add a new owner
				{
					node.AddOwnerReference(mesh);
					currentMeshNodes.Add(node);
				}
			}

			//add connections between all new points
			float valuex, valuez;
			foreach (LogicNode newNode in newNodes)
			{
				foreach (LogicNode node in currentMeshNodes)
				{
					if (newNode == node)
						continue;
					valuex = node.Position.x - newNode.Position.x;
					valuez = node.Position.z - newNode.Position.z;

					if ((valuex * valuex + valuez * valuez) < (2.01 * SceneNodeMap.GridResolution * SceneNodeMap.GridResolution))
					{
						// A connection is reported only when both sides accept the link.
						if (node.AddNeighbour(newNode))
						{
							if (newNode.AddNeighbour(node))
							{
								newConnections.Add(new KeyValuePair<Vector3, Vector3>(newNode.Position, node.Position));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Yields each grid point in the snapped box that lies inside some triangle, at most once
		/// per point, z outer and x inner. Bounds are truncated to int and stepped by
		/// GridResolution cast to int.
		/// </summary>
		private IEnumerable<Point> EnumerateMeshLogicNodes(Vector3[] vertex_positions, List<uint[]> indices, AxisAlignedBox boundingBox)
		{
			//create map nodes of the given area
			Vector3 nearestMin = NodeMap.GetNearestGridPos(boundingBox.Minimum);
			int x_min = (int)(nearestMin.x);
			int z_min = (int)(nearestMin.z);


			Vector3 nearestMax = NodeMap.GetNearestGridPos(boundingBox.Maximum);
			int x_max = (int)(nearestMax.x);
			int z_max = (int)(nearestMax.z);

			bool isInsideTriangle = false;

			for (int z = z_min; z <= z_max; z += (int)SceneNodeMap.GridResolution)
			{
				for (int x = x_min; x <= x_max; x += (int)SceneNodeMap.GridResolution)
				{
					foreach (uint[] ind_array in indices)
					{
						isInsideTriangle = false;
						for (int i = 0; i < ind_array.Length; i += 3)
						{
							isInsideTriangle = Pathfinder.IsPointInTri(x, z, vertex_positions[ind_array[i]],
							vertex_positions[ind_array[i + 1]],
							vertex_positions[ind_array[i + 2]]);
							if (isInsideTriangle)
							{
								yield return new Point(x, z);
								break;
							}
						}
						if (isInsideTriangle)
							break;
					}
				}
			}
		}

		/// <summary>
		/// Keeps first-seen order. Example: positions [A, B, A] give unique [A, B] and remap [0, 1,
		/// 0], so index 2 becomes 0.
		/// </summary>
		public static void FindDuplicateEntries(Vector3[] vertices, List<uint[]> indices, out Vector3[] uniqueVertices)
		{
			// Vertices at the same position are merged into one entry, and the index lists are
			// rewritten in place to point into the merged array.
			List<Vector3> unique = new List<Vector3>();
			Dictionary<Vector3, uint> lookup = new Dictionary<Vector3, uint>();
			uint[] remap = new uint[vertices.Length];
			for (int i = 0; i < vertices.Length; i++)
			{
				uint index;
				if (!lookup.TryGetValue(vertices[i], out index))
				{
					index = (uint)unique.Count;
					lookup.Add(vertices[i], index);
					unique.Add(vertices[i]);
				}
				remap[i] = index;
			}
			foreach (uint[] ind_array in indices)
			{
				for (int i = 0; i < ind_array.Length; i++)
					ind_array[i] = remap[ind_array[i]];
			}
			uniqueVertices = unique.ToArray();
		}

		private void AddNode(LogicNode an)
		{
			NodeMap.AddNode(an);
		}

		/// <summary>
		/// Ignores y. Example: (0,5,0) to (3,-1,4) gives 5.
		/// </summary>
		public static float Distance2D(Vector3 s, Vector3 e)
		{
			return (float)System.Math.Sqrt(((e.x - s.x) * (e.x - s.x)) + ((e.z - s.z) * (e.z - s.z)));
		}
	}
}
