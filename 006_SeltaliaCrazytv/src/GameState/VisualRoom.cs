/*
 * Gives a room its networked placement and its client-side look. Cell position and world location
 * are kept in step through Scene conversions that use the room's footprint, its orientation and
 * the floor's side length, with width and height swapped for quarter turns. On the client,
 * building the visualization derives the mesh name when needed, creates geometry under a scene
 * node named by the room id, starts particle effects and reapplies any stored colour. Temporary
 * rooms get unbatched geometry with their own cloned materials, so a colour blend can be applied
 * to them alone. Particle effects start and stop by trigger name, and active names are recorded so
 * they can be replayed when the effects are rebuilt.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using Mogre;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.Rendering;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.MogreUtil;
using Seltalia.Util.Threading;
using ParticleSystem = Mogre.ParticleSystem;
using SceneManager = Mogre.SceneManager;

#endregion

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("VisualRoom «{RoomTypeId}» ({ObjectId}), station={ElevatorStation}")]
    public abstract class VisualRoom : Objects.ParticleRenderedObject
    {
        /// <summary>
        /// Height offset applied when PlaceHigher is set to true; setting it to false puts the
        /// offset back to 0.
        /// </summary>
        private const float PLACEHIGHER_AMOUNT = 4f;

        protected readonly NetworkVar<ColourValue> color;

        protected readonly NetworkVar<float> colorFactor;

        [NonSerialized] protected Geometry geometry;


        protected readonly NetworkVar<string> meshName;

        /// <summary>
        /// Names of the materials cloned for this room's unbatched geometry; DisposeMaterials
        /// removes them from the material manager.
        /// </summary>
        protected readonly NetworkList<string> materials;

        protected readonly NetworkVar<bool> temporaryRoom;

        protected readonly NetworkVar<Point> cellPosition;

        [NonSerialized] private bool showBuildParticles;

        protected readonly NetworkVar<string> roomTypeId;

        protected readonly NetworkVar<bool> isRoom;

        /// <summary>
        /// Shared by all rooms and incremented for each cloned material, so clone names stay
        /// distinct even when a node name and submesh index repeat.
        /// </summary>
        private static int counter;

        [NonSerialized, Network(isNetworked = false)]
        protected List<RoomTriggeredEffect> roomParticleSystemList;

        /// <summary>
        /// Triggers currently on, kept so InitParticles can replay them after the particle systems
        /// are rebuilt.
        /// </summary>
        [NonSerialized, Network(isNetworked = false)]
        protected List<string> activeParticles = new List<string>();

        public VisualRoom(bool autoUpdate) : base(autoUpdate) { }

        public VisualRoom(int objectId) : base(objectId)
        {
        }

        public string MeshName
        {
            get { return meshName; }
        }

        /// <summary>
        /// Whether this room is on a level above the topmost levels. For rooms shown in elevator levels.
        /// </summary>
        public bool PlaceHigher
        {
            set { HeightOffset = value ? PLACEHIGHER_AMOUNT : 0; }
        }

        public Point CellPosition
        {
            get { return cellPosition; }
            set
            {
                this.cellPosition.Set(value);
                // Location.Position is reached through the Location getter, so this does not
                // re-enter the Location setter and loop. The cast assumes every VisualRoom is a
                // Room.
                Location.Position = Scene.CalculateWorldPosition(value, CellOrientation,
                                                                 Width, Height, ((Room) this).ElevatorStation.Floor.FloorSideLength);
            }
        }

        public override PositionAndOrientation Location
        {
            get { return base.Location; }
            set
            {
                // Setting a location recomputes the cell position, which in turn snaps the world
                // position to the position computed for that cell.
                base.Location = value;
                CellPosition = Scene.CalculateCellPosition(Location.Position.x, Location.Position.z,
                                                           ((Room) this).ElevatorStation.Floor.FloorSideLength);
            }
        }

        public Orientation CellOrientation
        {
            get { return Scene.CalculateCellOrientation(Location.Orientation); }
            set
            {
                // Only the angle of the converted quaternion is applied, as a yaw; its axis is
                // ignored.
                Quaternion quat = Scene.CalculateWorldOrientation(value);
                Radian rotate;
                Vector3 axis;
                quat.ToAngleAxis(out rotate, out axis);
                Location.Yaw = rotate;
            }
        }

        public int Width
        {
            get
            {
                // The footprint sides swap for quarter turns: a room sized 2 by 3 placed at Ninety
                // reports Width 3 and Height 2.
                return
                    (CellOrientation == Orientation.Ninety || CellOrientation == Orientation.Twoseventy)
                        ? GameData.Instance.RoomData.GetRoomSize(roomTypeId).Height
                        : GameData.Instance.RoomData.GetRoomSize(roomTypeId).Width;
            }
        }

        public int Height
        {
            get
            {
                return
                    (CellOrientation == Orientation.Ninety || CellOrientation == Orientation.Twoseventy)
                        ? GameData.Instance.RoomData.GetRoomSize(roomTypeId).Width
                        : GameData.Instance.RoomData.GetRoomSize(roomTypeId).Height;
            }
        }

        public int Left
        {
            get { return CellPosition.X; }
        }

        public int Top
        {
            get { return CellPosition.Y; }
        }

        /// <summary>
        /// Right and Bottom are inclusive: a room at X 5 with Width 3 covers columns 5, 6 and 7, so
        /// Right is 7.
        /// </summary>
        public int Right
        {
            get { return CellPosition.X + Width - 1; }
        }

        public int Bottom
        {
            get { return CellPosition.Y + Height - 1; }
        }


        public bool ShowBuildParticles
        {
            get { return showBuildParticles; }
            set { showBuildParticles = value; }
        }

        public string RoomTypeId
        {
            get { return roomTypeId; }
        }

        public bool IsRoom
        {
            get { return isRoom; }
        }

        /// <summary>
        /// Server visibility starts on only for temporary rooms.
        /// </summary>
        protected void Init(bool temporaryRoom)
        {
            this.temporaryRoom.Set(temporaryRoom);
            isRoom.Set(true);
            serverVisible.Set(temporaryRoom);
        }

        protected override void OnInitObjectClient()
        {
            base.OnInitObjectClient();
            meshName.ValueHasChanged += meshName_ValueHasChanged;
        }

        /// <summary>
        /// Rebuilds only when geometry already exists; a mesh name that arrives before the
        /// visualization is built is simply used at creation.
        /// </summary>
        private void meshName_ValueHasChanged()
        {
            if (geometry != null)
            {
                DisposeEntity();
                MakeEntity();
            }
        }

        protected override void CreateVisualization()
        {
            base.CreateVisualization();

            Room room = ((Room) this);
            Scene scene = ClientMain.App.Scene;
            // A room without a mesh name yet gets one, along with its orientation, through
            // GetData.
            if (meshName == null)
                GetData();

            node = scene.SceneManager.RootSceneNode.CreateChildSceneNode(room.Id);
            node.Position = Location.Position;
            node.Orientation = Location.Orientation;

            MakeEntity();

            InitParticles();

            // Rooms whose id starts with "build viz " and temporary rooms are not passed to
            // ShowInGameFor.
            if (room != null && !room.Id.StartsWith("build viz ") && !temporaryRoom)
                ClientMain.ModeGame.ShowInGameFor(room);

            // Colour is reapplied only when a positive blend factor has been stored.
            if (color != null && (float) colorFactor > 0)
                Colorize(color, (float) colorFactor);
        }

        public override bool NotifySceneCreate()
        {
            bool result = base.NotifySceneCreate();
            if (ShowBuildParticles)
            {
                // The build effect is chosen by room type, and types not listed get none. The flag
                // is cleared only after a successful scene creation, so a failed one leaves the
                // effect pending for the next attempt.
                if (result)
                {
                    switch ((string) roomTypeId)
                    {
                        case "corridor":
                            AddParticleEffect("Build_1_1");
                            break;
                        case "postproduction":
                        case "research":
                            AddParticleEffect("Build_2_2");
                            break;
                        case "archive":
                        case "writersroom":
                            AddParticleEffect("Build_2_3");
                            break;
                        case "executive":
                        case "kitchen":
                        case "newsroom":
                            AddParticleEffect("Build_3_3");
                            break;
                        case "cubefarm":
                            AddParticleEffect("Build_3_4");
                            break;
                        case "studio":
                            AddParticleEffect("Build_6_5");
                            break;
                    }
                    ShowBuildParticles = false;
                }
            }
            return result;
        }

        protected override void DestroyVisualization()
        {
            // Particles, geometry and cloned materials are released before the base class tears
            // down the rest.
            ClientMain.ModeGame.HideInGameOf(this);

            DisposeParticles();
            DisposeEntity();
            DisposeMaterials();

            base.DestroyVisualization();
        }

        protected override void UpdateVisualization(bool initCall)
        {
            // A mesh change after the first update needs a full rebuild, because the geometry is
            // made from the mesh name.
            if (meshName._WasUpdated && !initCall)
            {
                DestroyVisualization();
                CreateVisualization();
                return;
            }

            // not renderable!
            if (node == null)
                return;


            node.Position = Location.Position;
            node.Orientation = Location.Orientation;

            // Colour is pushed to the entity only when either colour value changed since the last
            // update.
            if (color._WasUpdated || colorFactor._WasUpdated)
            {
                Colorize(color, colorFactor);
            }
        }

        protected void GetData()
        {
            Room room = (this as Room);
            Orientation orientation;
            string meshName;
            // Corridor meshes and orientation come from the floor, which picks them from the
            // corridor's cell. Other types take their mesh from room data and keep their current
            // orientation.
            if (room.RoomTypeId == "corridor")
            {
                meshName = ((Room) this).ElevatorStation.Floor.GetProperCorridorMesh(room.CellPosition, out orientation,
                                                                                     null);
            }
            else
            {
                meshName = GameData.Instance.RoomData.GetMeshFilename(room.RoomTypeId);
                orientation = room.CellOrientation;
            }
            CellOrientation = orientation;
            this.meshName.Set(meshName);
        }

        private void MakeEntity()
        {
            string objectName = node.Name;
            geometry = new Geometry(ClientMain.App.Scene.GeometryManager, objectName, meshName, null);

            // Temporary rooms get unbatched geometry so they can carry their own materials; all
            // others are batched statically.
            if (temporaryRoom)
            {
                geometry.BatchType = Geometry.GeometryBatchType.NON_BATCHED;
            }
            else
            {
                geometry.BatchType = Geometry.GeometryBatchType.STATIC;
            }
            geometry.GeometryRecreatedCallback += OnGeometryRecreated;
            geometry.CastShadows = false;

            if (geometry.BatchType == Geometry.GeometryBatchType.NON_BATCHED)
            {
                // Clones from a previous build are removed first, so rebuilding does not leave old
                // materials behind.
                DisposeMaterials();

                // The entity copy is used only to read each submesh's material name and is
                // destroyed after cloning. Example: node "roomA", submesh 1 and counter 42 give
                // the clone name "roomA mat 1 42".
                Entity entity = geometry.CreateEntityCopy();
                // clone materials and replace for this entity
                for (uint i = entity.NumSubEntities, submeshIdx = 0; submeshIdx < i; ++submeshIdx)
                {
                    SubEntity sub = entity.GetSubEntity(submeshIdx);
                    using (MaterialPtr mat = MogreHelper.CloneMaterialPtrByName(sub.MaterialName,
                                                                                objectName + " mat " + submeshIdx + " " +
                                                                                counter++))
                    {
                        geometry.SetMaterial(submeshIdx, mat.Name);
                        materials.Add(mat.Name);
                    }
                }
                geometry.DestroyEntityCopy(ref entity);
            }
            geometry.ParentMovableObject = node;
        }

        public void OnGeometryRecreated(Geometry obj)
        {
            // Only temporary rooms have their own materials, so only they get their colour blend
            // reapplied after the geometry is recreated.
            if (!temporaryRoom)
                return;

            if (colorFactor > 0)
            {
                Colorize(color, colorFactor);
            }
        }

        public void Colorize(ColourValue color, float factor)
        {
            // Network values are set only when they differ, so repeated calls with the same colour
            // leave them untouched. The server stores the values and stops. The client applies the
            // blend only to unbatched geometry that has an entity, so statically batched rooms are
            // not tinted.
            if (this.color != color)
                this.color.Set(color);
            if (colorFactor != factor)
                colorFactor.Set(factor);

            if (ThreadManager.IsServer)
            {
                return;
            }

            // added check, otherwise might be null if it hasnt been created yet
            if (geometry != null)
            {
                if (geometry.BatchType == Geometry.GeometryBatchType.NON_BATCHED && geometry._OgreEntity != null)
                {
                    ClientMain.App.Scene.SetEntityColorBlend(geometry._OgreEntity, color, factor);
                }
            }
        }

        internal bool SetMesh(string meshName, Orientation orientation, bool temporary)
        {
            // Returns false and changes nothing when both the mesh and the orientation already
            // match. Otherwise the new mesh name leads to the client rebuild through
            // meshName_ValueHasChanged.
            if (this.meshName == meshName && CellOrientation == orientation)
                return false;

            CellOrientation = orientation;
            this.meshName.Set(meshName);

            return true;
        }

        private void DisposeEntity()
        {
            // Leaves geometry null, which is what meshName_ValueHasChanged checks to tell whether
            // a visualization exists.
            geometry.Dispose();
            geometry = null;
        }

        private void DisposeMaterials()
        {
            if (materials != null)
                foreach (string mat in materials)
                    MaterialManager.Singleton.Remove(mat);
            materials.Clear();
        }

        private void InitParticles()
        {
            string roomId = ((Room) this).RoomTypeId;
            // Disposing first also drops the reload subscription, so the one added below is never
            // doubled.
            DisposeParticles();

            roomParticleSystemList = GameData.Instance.RoomData.getRoomParticleSystems(roomId);

            // the order DOES matter. "alwaysOn" has to be called fist
            TriggerParticle("alwaysOn");

            // Previously active triggers are replayed after alwaysOn, which is skipped here
            // because it was just triggered.
            foreach (string trigger in activeParticles)
            {
                if (trigger == "alwaysOn")
                {
                    continue;
                }
                TriggerParticle(trigger);
            }

            GameData.Instance.RoomData.RoomParticleSystemsReloaded += ReloadParticles;
        }

        public void TriggerParticle(string trigger)
        {
            TriggerParticle(trigger, null);
        }

        /// <summary>
        /// Triggers a particle effects of the room by activating particle systems which are
        /// defined in the xml file
        /// </summary>
        /// <param name="trigger"> string representing a trigger</param>
        /// <param name="mesh">Mesh to be placed; Null if not needed</param>
        public void TriggerParticle(string trigger, string mesh)
        {
            //We need to manage a temporary list of ParticleSystem Vars because otherwise
            // particle effects will be re-triggered every time it is added to the network vars;
            if (!activeParticles.Contains(trigger))
            {
                // The trigger is recorded even when no systems are loaded, so InitParticles
                // replays it once they are.
                activeParticles.Add(trigger);
            }
            if (roomParticleSystemList == null) // when no particle systems have been defined in the xml file
            {
                return;
            }

            for (int psIndex = 0; psIndex < roomParticleSystemList.Count; psIndex++)
            {
                // Each system with a matching trigger takes the mesh when one is given, then is
                // attached under this room's node with a name built from the room id and its
                // index.
                if (roomParticleSystemList[psIndex].Trigger == trigger)
                {
                    if (mesh != null)
                    {
                        roomParticleSystemList[psIndex].SetMesh(mesh);
                    }
                    roomParticleSystemList[psIndex].InitSceneNode(((Room) this).Id + "_particleSystem_" + psIndex,
                                                                  ClientMain.App.Scene.SceneManager, node);
                }
            }
        }

        public void StopParticle(string trigger)
        {
            // With no systems loaded this returns before the trigger is removed from
            // activeParticles, so the trigger stays recorded.
            if (roomParticleSystemList == null)
            {
                return;
            }
            if (activeParticles.Contains(trigger))
            {
                activeParticles.Remove(trigger);
            }
            for (int psIndex = 0; psIndex < roomParticleSystemList.Count; psIndex++)
            {
                if (roomParticleSystemList[psIndex].Trigger == trigger)
                {
                    roomParticleSystemList[psIndex].DestroyFromScene();
                }
            }
        }

        private void DisposeParticles()
        {
            // The reload handler is removed in both branches, so a disposed room no longer reacts
            // to reloads.
            if (roomParticleSystemList == null)
            {
                GameData.Instance.RoomData.RoomParticleSystemsReloaded -= ReloadParticles;
                return; // Nothing to dispose
            }

            GameData.Instance.RoomData.RoomParticleSystemsReloaded -= ReloadParticles;
            foreach (RoomTriggeredEffect roomTriggeredEffect in roomParticleSystemList)
            {
                roomTriggeredEffect.Dispose();
            }
            roomParticleSystemList.Clear();
        }


        private void ReloadParticles(object sender, EventArgs e)
        {
            // Rooms that have no scene representation or are not visible skip the reload; their
            // particles are loaded when the visualization is created.
            if (!HasSceneRepresentation ||!Visible)
            {
                return;
            }
            DisposeParticles();
            InitParticles();
        }
    }
}
