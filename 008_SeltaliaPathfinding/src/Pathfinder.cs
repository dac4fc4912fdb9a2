/*
 * Wraps a NodeManager, a MeshCreator and an Astar search into one pathfinding entry point over a
 * volume bounded by min and max corners. AddMesh loads a mesh file into the node graph. RemoveMesh
 * rebuilds that mesh's geometry from its stored file name, position and orientation, then takes it
 * back out. GetPath snaps both endpoints to their nearest nodes and passes the search to Astar.
 * Update should be called with the current time so expired per-node weights drop out of
 * WeightList, and Load restores the mesh creator after deserialization.
 */
using System;
using System.Collections.Generic;
using Mogre;

namespace Seltalia.Pathfinding
{
    [Serializable()]
    public class Pathfinder : IDisposable
    {
        #region Fields

        private NodeManager logicManager;
        /// <summary>
        /// Excluded from serialization, so it is null after deserializing until Load assigns a new
        /// one; RemoveMesh and CreateAreaFromMesh both call through it.
        /// </summary>
        [NonSerialized()]
        private MeshCreator meshCreator;
        private Astar aStar;

        /// <summary>
        /// Last time passed to Update and exposed through CurrentTime; GetPath takes its own time
        /// argument instead of reading this.
        /// </summary>
        private long currentTime;

        #endregion Fields

        #region Properties

        public static SceneManager SceneManager { get; set; }

        public NodeManager LogicManager
        {
            get { return logicManager; }
        }

        private List<SceneMesh> MeshList
        {
            get { return logicManager.MeshList; }
        }

        private SceneNodeMap NodeMap
        {
            get { return logicManager.NodeMap; }
        }

        #endregion Properties

        #region Constructors

        public Pathfinder(Vector3 min, Vector3 max)
        {
            this.logicManager = new NodeManager(this, min, max);

            this.meshCreator = new MeshCreator();
            this.aStar = new Astar();
        }

        #endregion Constructors

        #region Destructors

        ~Pathfinder()
        {
            Dispose();
        }
        #endregion Destructors

        #region Methods
        public void Dispose()
        {
            // Suppressing finalization first means an explicit Dispose stops the finalizer from
            // running this cleanup a second time.
            GC.SuppressFinalize(this);

            this.MeshList.Clear();
            this.logicManager.Dispose();

            this.WeightList.Clear();
        }

        public PathObject GetPath(long currentTime, Vector3 startPosition, Vector3 endPosition, float agentSpeed, 
            bool out_of_grid_allowed)
        {
            float distance;
            // Both lookups write to the same distance variable, so only the end node's distance
            // remains, and it is not used afterwards.
            LogicNode startNode = this.logicManager.FindNearestNode(startPosition, out distance);
            LogicNode endNode = this.logicManager.FindNearestNode(endPosition, out distance);

            // No path is returned when either endpoint has no nearest node.
            if (startNode == null || endNode == null)
            {
                return null;
            }


            // When leaving the grid is allowed, the path ends at the exact requested point;
            // otherwise the goal is replaced by the end node's position, so the agent stops on the
            // graph.
            if (out_of_grid_allowed)
            {
                return this.aStar.FindPath(this.logicManager, startPosition, endPosition, startNode,
                    endNode, currentTime, agentSpeed);
            }
            else
            {
                return this.aStar.FindPath(this.logicManager, startPosition, endNode.Position, startNode,
                    endNode, currentTime, agentSpeed);
            }
        }

        public SceneMesh AddMesh(String fileName, Vector3 pos, Quaternion orientation)
        {
            Vector3[] positions;
            List<uint[]> indices;
            AxisAlignedBox aabb;

            SceneMesh sceneMesh = this.logicManager.CreateMeshFromFile(fileName, pos, orientation,
                out positions, out indices, out aabb);

            List<LogicNode> nodes;
            List<KeyValuePair<Vector3, Vector3>> ray_list;

            this.logicManager.AddMesh(sceneMesh, positions, indices, aabb, out nodes, out ray_list);

            return sceneMesh;
        }

        public void RemoveMesh(SceneMesh sceneMesh)
        {
            Vector3[] positions;
            List<uint[]> indices;
            AxisAlignedBox aabb;

            // The geometry is regenerated from the mesh's stored file name, position and
            // orientation, so the removed area matches what AddMesh inserted as long as those
            // values have not changed.
            this.CreateAreaFromMesh(sceneMesh.FileName, sceneMesh.Position, sceneMesh.Orientation,
                out positions, out indices, out aabb);

            this.logicManager.RemoveMesh(sceneMesh, positions, indices, aabb);
        }

        public void ShowWalkableMeshes()
        {
        }

        public void HideWalkableMeshes()
        {
        }

        public void Update(long currentTime)
        {
            this.currentTime = currentTime;

            Dictionary<LogicNode, List<AstarWeight>>.Enumerator NodeWeightListIterator
                = this.WeightList.GetEnumerator();
            while (NodeWeightListIterator.MoveNext())
            {
                List<AstarWeight> aw_list = NodeWeightListIterator.Current.Value;
                // Drops each weight whose EndWeight is earlier than the new time. For example,
                // with currentTime 100, a weight ending at 99 is removed and one ending at 100
                // survives this pass. Lists that become empty keep their dictionary key.
                aw_list.RemoveAll((aw) =>
                {
                    return (aw.EndWeight < currentTime);
                });
            }

        }
        #endregion Methods

        public enum MSR_MOVEDIR
        {
            UP,DOWN,LEFT,RIGHT
        }

        public long  CurrentTime
        {
            get { return currentTime; }
        }

        public LogicNode FindNearestNode(Vector3 pos, out float distance)
        {
            return this.logicManager.FindNearestNode(pos, out distance);
        }

        /// <summary>
        /// The y coordinate is ignored because the point and triangle are projected onto the XZ
        /// plane, so a point above or below the triangle still counts as inside.
        /// </summary>
        public static bool IsPointInTri(float _x, float _z, Vector3 a, Vector3 b, Vector3 c)
        {
            return Mogre.Math.PointInTri2D(new Vector2(_x, _z), new Vector2(a.x, a.z), new Vector2(b.x, b.z),
                new Vector2(c.x, c.z));
        }

        public static bool IsPointInTri(Vector3 point, Vector3 a, Vector3 b, Vector3 c)
        {
            return Mogre.Math.PointInTri2D(new Vector2(point.x, point.z), new Vector2(a.x, a.z), new Vector2(b.x, b.z),
                new Vector2(c.x, c.z));
        }

        internal void CreateAreaFromMesh(String fileName, Vector3 translation, Quaternion orientation,
            out Vector3[] positions, out List<uint[]> indices, out AxisAlignedBox aabb)
        {
            this.meshCreator.CreateAreaFromMesh(fileName, translation, orientation, out positions, out indices, 
                out aabb);
        }

        /// <summary>
        /// Weights keyed by node, pruned by Update and cleared by Dispose; the internal access lets
        /// other types in the assembly read and add entries.
        /// </summary>
        internal Dictionary<LogicNode, List<AstarWeight>> WeightList
            = new Dictionary<LogicNode, List<AstarWeight>>();

        public void Load()
        {
            // Call this after deserializing and before RemoveMesh or CreateAreaFromMesh, since the
            // serialized state carries no mesh creator.
            this.meshCreator = new MeshCreator();
        }


    }
}
