/*
 * Keeps the meshes registered with a pathfinder in sync over the network. Each mesh is stored as a
 * file name, position and orientation, and localMesh holds its handle in the local Pathfinder.
 * AddMesh and RemoveMesh change the local pathfinder at once and queue the change. An update sends
 * only the queued adds and removals, while a complete state sends every mesh as an add; both clear
 * the queue. The receiver replays the changes, and after deserialization Initialize rebuilds the
 * Pathfinder from the bounds and the current mesh list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Seltalia.Pathfinding;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.GameState.Objects;
using Mogre;
using Seltalia.Crazytv.GameSystem.Network;
using SerializationContext = Seltalia.Serialization.SerializationContext;

namespace Seltalia.Crazytv.GameState.Pathfinding
{
    [Serializable]
    public class NetworkedPathFinder : GameObject
    {
        /// <summary>
        /// Bounds of the area covered by the Pathfinder; Initialize passes them to its constructor.
        /// </summary>
        protected readonly NetworkVar<Vector3> positionMin,
                                               positionMax;

        /// <summary>
        /// The list of meshes; each entry's localMesh is the handle from the local Pathfinder, or
        /// null when none exists.
        /// </summary>
        private List<PathFinderMesh> meshes = new List<PathFinderMesh>();

        [Serializable]
        public class PathFinderMesh : ISelfSerializing<PathFinderMesh>
        {
            /// <summary>
            /// Local handle only; it is left out of serialization and rebuilt by CreateLocalMesh.
            /// </summary>
            [NonSerialized]
            public SceneMesh localMesh;

            public String fileName;
            public Vector3 pos;
            public Quaternion orientation;

            public PathFinderMesh()
            {
            }

            public PathFinderMesh(String fileName, Vector3 pos, Quaternion orientation)
            {
                this.fileName = fileName;
                this.pos = pos;
                this.orientation = orientation;
            }

            /// <summary>
            /// Writes file name, position and orientation in that order, and Deserialize reads the
            /// same order.
            /// </summary>
            public void Serialize(BinaryWriter outStream)
            {
                Factory<String>.Get().SerializeComplete(fileName, outStream);
                Factory<Vector3>.Get().SerializeComplete(pos, outStream);
                Factory<Quaternion>.Get().SerializeComplete(orientation, outStream);
            }

            public void Deserialize(BinaryReader inStream)
            {
                fileName = Factory<String>.Get().Deserialize(inStream);
                pos = Factory<Vector3>.Get().Deserialize(inStream);
                orientation = Factory<Quaternion>.Get().Deserialize(inStream);
            }
        };

        [NonSerialized]
        private Pathfinder pathfinder;
        /// <summary>
        /// Pending changes in the order they happened, true for an add and false for a removal; the
        /// queue is emptied whenever state is serialized.
        /// </summary>
        [NonSerialized]
        private List<Tuple<bool, PathFinderMesh>> changedMeshes = new List<Tuple<bool, PathFinderMesh>>();

        public NetworkedPathFinder(int objectId)
            : base(objectId)
        {

        }

        /// <summary>
        /// The queue is not serialized, so it is recreated here before deserialization runs.
        /// </summary>
        public override void OnPreDeserialization( SerializationContext context )
        {
            changedMeshes = new List<Tuple<bool, NetworkedPathFinder.PathFinderMesh>>( );

            base.OnPreDeserialization( context );
        }

        /// <summary>
        /// Rebuilds the Pathfinder and re-adds every deserialized mesh to it.
        /// </summary>
        public override void OnPostDeserialization(SerializationContext context)
        {
            Initialize(false);
            base.OnPostDeserialization(context);
        }

        protected override void OnInitObjectClient()
        {
            base.OnInitObjectClient();
            Initialize(true);
        }

        public NetworkedPathFinder(Vector3 min, Vector3 max)
        {
            this.positionMin.Set(min);
            this.positionMax.Set(max);
            Initialize(false);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (pathfinder != null)
            {
                pathfinder.Dispose();
                pathfinder = null;
            }
            base.Dispose(isDisposing);
        }

        public Pathfinder GetInternalPathfinder()
        {
            return pathfinder;
        }

        public PathFinderMesh AddMesh(String fileName, Vector3 pos, Quaternion orientation)
        {
            PathFinderMesh mesh = new PathFinderMesh(fileName, pos, orientation);
            meshes.Add(mesh);
            CreateLocalMesh(mesh);
            changedMeshes.Add(new Tuple<bool, PathFinderMesh>(true, mesh));
            // Marking the object dirty sends the queued change with the next update.
            _NotifyDirty(true, false);
            return mesh;
        }

        public void RemoveMesh(PathFinderMesh mesh)
        {
            meshes.Remove(mesh);
            RemoveLocalMesh(mesh);
            changedMeshes.Add(new Tuple<bool, PathFinderMesh>(false, mesh));
            _NotifyDirty(true, false);
        }

        /// <summary>
        /// Replaces the Pathfinder with a new one over the current bounds and re-adds every listed
        /// mesh, discarding the old handles.
        /// </summary>
        public void Initialize(bool showMeshes)
        {
            showMeshes &= Seltalia.Util.Threading.ThreadManager.IsClient;
            this.pathfinder = new Pathfinder(positionMin, positionMax);
            foreach (PathFinderMesh mesh in meshes)
            {
                mesh.localMesh = null;
                CreateLocalMesh(mesh);
            }
        }

        /// <summary>
        /// Does nothing while no Pathfinder exists; such meshes get their handle when Initialize
        /// runs.
        /// </summary>
        private void CreateLocalMesh(PathFinderMesh mesh)
        {
            if (pathfinder == null)
            {
                return;
            }
            Seltalia.Util.LogSystem.Logging.Info("add " + mesh.fileName);
            mesh.localMesh = pathfinder.AddMesh(mesh.fileName, mesh.pos, mesh.orientation);
        }

        private void RemoveLocalMesh(PathFinderMesh mesh)
        {
            if (pathfinder == null || mesh.localMesh == null)
            {
                return;
            }
            Seltalia.Util.LogSystem.Logging.Info("remove " + mesh.fileName);
            pathfinder.RemoveMesh(mesh.localMesh);
            mesh.localMesh = null;
        }

        /// <summary>
        /// Writes the mesh count and every mesh as an add. The pending queue is dropped because the
        /// full list already reflects it.
        /// </summary>
        protected override void NetClass_SerializeComplete(BinaryWriter outStream)
        {
            base.NetClass_SerializeComplete(outStream);
            Factory<int>.Get().SerializeComplete(meshes.Count, outStream);
            foreach (PathFinderMesh mesh in meshes)
            {
                SerializeChange(true, mesh, outStream);
            }
            changedMeshes.Clear();
        }

        /// <summary>
        /// Writes the queued changes in order. For example, adding and then removing the same mesh
        /// before an update sends a count of 2, then (true, mesh) and (false, mesh), which the
        /// receiver replays in that order.
        /// </summary>
        protected override void NetClass_SerializeUpdate(BinaryWriter outStream)
        {
            base.NetClass_SerializeUpdate(outStream);
            Factory<int>.Get().SerializeComplete(changedMeshes.Count, outStream);
            foreach (Tuple<bool, PathFinderMesh> change in changedMeshes)
            {
                SerializeChange(change.Item1, change.Item2, outStream);
            }
            changedMeshes.Clear();
        }

        /// <summary>
        /// Layout of each change: a bool add flag followed by the mesh fields.
        /// </summary>
        private void SerializeChange(bool isAdd, PathFinderMesh mesh, BinaryWriter outStream)
        {
            Factory<bool>.Get().SerializeComplete(isAdd, outStream);
            mesh.Serialize(outStream);
        }

        protected override void NetClass_Deserialize(BinaryReader inStream)
        {
            base.NetClass_Deserialize(inStream);

            int numChanges = Factory<int>.Get().Deserialize(inStream);
            // Reads exactly numChanges entries and applies each in order.
            while (numChanges-- > 0)
            {
                bool isAdd = Factory<bool>.Get().Deserialize(inStream);
                PathFinderMesh mesh = new PathFinderMesh();
                mesh.Deserialize(inStream);

                if (isAdd)
                {
                    meshes.Add(mesh);
                    CreateLocalMesh(mesh);
                }
                else
                {
                    // A removal arrives as a new instance, so existing entries are matched by
                    // value, and every entry with equal file name, position and orientation is
                    // removed at once.
                    foreach (PathFinderMesh existingInstance in GetExistingMeshesMatching(mesh))
                    {
                        meshes.Remove(existingInstance);
                        RemoveLocalMesh(existingInstance);
                    }
                }
            }
        }

        private List<PathFinderMesh> GetExistingMeshesMatching(PathFinderMesh mesh)
        {
            List<PathFinderMesh> found = meshes.FindAll(existing => CompareMeshes(existing, mesh));
            return found;
        }

        /// <summary>
        /// Two entries match only when all three fields compare equal.
        /// </summary>
        private bool CompareMeshes(PathFinderMesh one, PathFinderMesh two)
        {
            return one.fileName == two.fileName && one.orientation == two.orientation && one.pos == two.pos;
        }
    }
}
