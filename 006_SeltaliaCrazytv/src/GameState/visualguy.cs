/*
 * Represents an animated person in the world. Its look (gender, person info, eye and mouth moods,
 * overhead marker) is held in network variables, and its 3D form exists only on the client.
 * Position is stored as a world-space location and converted to and from grid cells using the side
 * length of the guy's station floor, or the current floor when there is no station.
 * CreateVisualization builds the scene node, the person visuals and the skeletal animation
 * binding, and registers the guy as animatable. DestroyVisualization undoes this, and
 * UpdateVisualization either rebuilds everything when the person info changed or syncs node
 * placement and the marker. Update and On_RenderUpdate drive the bobbing marker and the idle
 * animation every frame.
 */
using System;
using System.Drawing;
using Mogre;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.Client.Visualization.Animation;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.Client.Visualization.Animation;
using Seltalia.Pathfinding;
using static Seltalia.MudTV.AseParser.Person;
using Seltalia.MudTV.AseParser;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// The cell position accessors cast this to Guy, so every concrete subclass must also derive
    /// from Guy, or those accessors throw InvalidCastException.
    /// </summary>
    [Serializable]
    public abstract class VisualGuy : ParticleRenderedObject, IAnimatable, ILocatable
    {
        // network properties
        protected readonly NetworkVar<bool> female;

        /// <summary>
        /// Live client-side appearance, not serialized. It is non-null while a visualization
        /// exists, or briefly while the constructor or LoadPerson builds a throwaway copy.
        /// </summary>
        [NonSerialized] private PersonInGame personVisuals;
        /// <summary>
        /// Serializable description of the look. It is filled the first time a random person is
        /// generated, so later builds reload the same look instead of randomizing again.
        /// </summary>
        protected readonly NetworkVar<PersonInfo> personInfo;
        protected readonly NetworkVar<string> id;

        public bool Female
        {
            get { return female; }
        }

        public PersonInGame PersonVisuals
        {
            get { return this.personVisuals; }
        }

        internal PersonInfo PersonInfo
        {
            get { return this.personInfo; }
        }

        public string Id
        {
            get { return this.id; }
        }

        protected VisualGuy(int objectId) : base(objectId)
        {
            CommonInit();
        }

        /// <summary>
        /// The guy starts invisible. A throwaway PersonInGame is built only for its side effect:
        /// with no body mesh recorded yet, random clothes are chosen and stored in personInfo.
        /// </summary>
        public VisualGuy(string id, bool female, Point cellPosition, PointF cellPrecisePosition, Radian yaw) : base(true)
        {
            this.id.Set(id);
            this.female.Set(female);
            // CellPosition must be set first. It places the guy at the cell's world origin, and
            // the CellPrecisePosition setter then adds its offset to that position.
            this.CellPosition = cellPosition;
            this.CellPrecisePosition = cellPrecisePosition;
            this.Location.Yaw = yaw;
            Visible = false;
            this.personVisuals = CreateCurrentPersonInGame(null);
            this.personVisuals.Dispose();
            this.personVisuals = null;
            CommonInit();
        }

        /// <summary>
        /// On clients only, this loads a dummy body mesh so the skeletal controller learns the
        /// skeleton and animation states, then destroys that entity. On servers the controller
        /// stays null.
        /// </summary>
        private void CommonInit()
        {
            // client only init
            if (!Game.Instance.IsClient) return;
            skeletalController = new SkeletalAnimation();
            SceneManager manager = ClientMain.App.Scene.SceneManager;
            Entity entity = manager.CreateEntity("__dummy_guy__", "male01_body_0.mesh"); // for loading animation information, is destroyed afterwards
            skeletalController.Initialize(entity.Skeleton, entity.AllAnimationStates, true);
            manager.DestroyEntity(entity);
            entity.Dispose();
        }

        /// <summary>
        /// The current cell the player is on
        /// </summary>
        public Point CellPosition
        {
            // Converts world x and z to a cell, using the station floor's side length or
            // Game.CurrentFloorSideLength when the guy has no station.
            get
            {
                return Scene.CalculateCellPosition(
                    this.Location.Position.x,
                    this.Location.Position.z,
                    ((Guy)this).Station == null ? Game.CurrentFloorSideLength : ((Guy)this).Station.Floor.FloorSideLength
                );
            }
            set
            {
                this.Location.Position = Scene.CalculateWorldPosition(
                    value,
                    ((Guy)this).Station == null ? Game.CurrentFloorSideLength : ((Guy)this).Station.Floor.FloorSideLength
                );
            }
        }

        /// <summary>
        /// The preciese cell position (not in integers but rather floats)
        /// </summary>
        public PointF CellPrecisePosition
        {
            get
            {
                // The result is the offset in world units, along x and z, from the world origin of
                // the current cell to the exact position.
                Point p = CellPosition;
                var origin = Scene.CalculateWorldPosition(
                    p,
                    ((Guy)this).Station == null ? Game.CurrentFloorSideLength : ((Guy)this).Station.Floor.FloorSideLength
                );
                return new PointF(this.Location.Position.x - origin.x, this.Location.Position.z - origin.z);
            }
            set
            {
                // This adds the offset to the current position rather than replacing it, so each
                // assignment shifts the guy further. Set CellPosition first to start from a cell
                // origin.
                this.Location.Position = this.Location.Position + new Vector3(value.X, 0, value.Y);
            }
        }

        protected Pair<PersonManager.EyesMood, PersonManager.MouthMood> Mood
        {
            get { return new Pair<PersonManager.EyesMood, PersonManager.MouthMood>(this.eyesMood, this.mouthMood); }
            // Each mood is written to its network variable only when it differs. Both moods are
            // then pushed to the live visuals if any exist.
            set
            {
                if (this.eyesMood != value.first)
                    this.eyesMood.Set(value.first);
                if (this.mouthMood != value.second)
                    this.mouthMood.Set(value.second);
                if (PersonVisuals != null)
                {
                    PersonVisuals.setEyesMood(this.eyesMood);
                    PersonVisuals.setMouthMood(this.mouthMood);
                }
            }
        }

        /// <summary>
        /// loads a person from the file, or if the file is null, a random one
        /// </summary>
        /// <param name="file"></param>
        public void LoadPerson(string file)
        {
            // When a file is given and no visuals exist, the file is loaded only to copy its
            // PersonInfo into the network variable. The temporary visuals are then disposed, so
            // the next CreateVisualization rebuilds from that info.
            if (!string.IsNullOrEmpty(file) && this.personVisuals == null)
            {
                this.personVisuals = CreateCurrentPersonInGame(file);
                this.personInfo.Set(this.personVisuals.getPersonInfo());
                this.personVisuals.Dispose();
                this.personVisuals = null;
            }
            // If visuals already exist on a client, the file is loaded into them directly and the
            // skeletal controller is rebound to the new entity's skeleton.
            if (this.personVisuals != null && Game.Instance.IsClient)
            {
                this.personVisuals.load(file);
                Entity entity = personVisuals.GetEntityToAnimate();
                this.skeletalController.MakeNonSimulated(entity.Skeleton, entity.AllAnimationStates);
            }
        }

        public override void On_RenderUpdate()
        {
            base.On_RenderUpdate();
            if (!HasSceneRepresentation || !Visible) return;
            // Sitting job guys idle with sit_idle; every other guy, including guys that are not
            // job guys, idles with stand_idle.
            if (this is IJobGuy && ((IJobGuy) this).GuyStatus == GuyStatus.Sitting)
            {
                GetSkeletalController().SetIdleAnimation("sit_idle");
                return;
            }
            else
            {
                GetSkeletalController().SetIdleAnimation("stand_idle");
            }
        }

        protected readonly NetworkVar<PersonManager.EyesMood> eyesMood;
        protected readonly NetworkVar<PersonManager.MouthMood> mouthMood;

        /// <summary>
        /// Excluded from networking because animation state is local to each client; it stays null
        /// on servers because CommonInit returns early there.
        /// </summary>
        [Network(isNetworked = false)] protected SkeletalAnimation _skeletalController;

        private SkeletalAnimation skeletalController
        {
            get { return _skeletalController; }
            set { _skeletalController = value; }
        }

        /// <summary>
        /// Grows on every Update call, even while the guy is hidden, so the marker animation keeps
        /// its phase when the guy is shown again.
        /// </summary>
        private long totalTime = 0;
        public void Update(long time)
        {
            totalTime += time;
            if (!HasSceneRepresentation || !Visible) return;
            if (this.marker)
            {
                // The angle grows by PI per 1000 units of totalTime, so the marker turns once per
                // 2000 units. Its height is 60 plus 20 times the absolute cosine of the same
                // angle, moving between 60 and 80. At totalTime 0 the height is 80; at 500 the
                // cosine is 0 and it sits at 60.
                this.markerNode.Orientation = new Quaternion(new Radian(Mogre.Math.PI * totalTime / 1000f), Vector3.UNIT_Y);
                this.markerNode.Position = new Vector3(0, 60f + Mogre.Math.Abs(Mogre.Math.Cos(Mogre.Math.PI * totalTime / 1000f)) * 20f, 0);
            }
        }

        protected readonly NetworkVar<bool> marker;
        [NonSerialized] private SceneNode markerNode;
        [NonSerialized] protected Entity markerEntity;

        /// <summary>
        /// Repeated values are ignored. The scene marker is built or removed immediately only while
        /// a visualization exists; otherwise CreateVisualization picks up the stored network value
        /// later.
        /// </summary>
        public bool Marker
        {
            set
            {
                if (this.marker == value) return;
                this.marker.Set(value);
                if (!HasSceneRepresentation || !Visible) return;
                if (value)
                    CreateMarker();
                else
                    DestroyMarker();
            }
        }

        protected override void CreateVisualization()
        {
            CreateVisualization(false);
        }

        /// <summary>
        /// creates the current person inGame with the given resource, if file is null, we create a random one
        /// </summary>
        /// <returns></returns>
        public PersonInGame CreateCurrentPersonInGame(string file)
        {
            PersonInGame person = new Client.Visualization.PersonInGame(Id);
            person.setEyesMood(this.eyesMood);
            person.setMouthMood(this.mouthMood);
            person.setGender(!female);
            // There are three sources for the look: the file when one is given, the stored
            // PersonInfo when it names a body mesh, or random clothes. A random result is written
            // back to personInfo so later calls reproduce it.
            if (file == null)
            {
                if(string.IsNullOrEmpty(this.PersonInfo.bodyMesh))
                {
                    // create full random person
                    person.clothes = new Pair<PersonManager.Clothes, PersonManager.Clothes>(person.clothes.first, person.clothes.second);
                    person.setRandomClothesMatchingOnly();
                    this.personInfo.Set(person.getPersonInfo());
                }
                else
                {
                    person.load(this.PersonInfo);
                }
            }
            else
            {
                person.load(file);
            }
            return person;
        }

        /// <summary>
        /// The method returns at once when already visible. With temp set, ShowInGameFor is
        /// skipped, just as DestroyVisualization(true) skips the matching HideInGameOf.
        /// </summary>
        protected virtual void CreateVisualization(bool temp)
        {
            if (Visible) return;
            base.CreateVisualization();
            if (!temp) ClientMain.ModeGame.ShowInGameFor(this);

            SceneManager sceneManager = ClientMain.App.Scene.SceneManager;
            // The node is named after the object id, so the scene manager can hold only one such
            // node per object at a time.
            this.node = sceneManager.RootSceneNode.CreateChildSceneNode(ObjectId.ToString());
            this.personVisuals = CreateCurrentPersonInGame(null);
            this.personVisuals.init(sceneManager, node, false, ClientMain.AppData.Graphic_Optimize_characters);
            Entity entity = personVisuals.GetEntityToAnimate();
            // The controller is bound to the real person entity so animations drive its skeleton
            // rather than the dummy's from CommonInit.
            this.skeletalController.MakeNonSimulated(entity.Skeleton, entity.AllAnimationStates);
            ClientMain.App.Scene.AddAnimatable(this);
            
            // A marker that was switched on while the guy was invisible is created now that a node
            // exists.
            if (this.marker)
                this.CreateMarker();
        }

        protected override void DestroyVisualization()
        {
            DestroyVisualization(false);
        }

        protected void DestroyVisualization(bool temp)
        {
            if (!temp) ClientMain.ModeGame.HideInGameOf(this);
            // The controller is switched back to simulated mode before the entity it was bound to
            // is disposed below.
            skeletalController.MakeSimulated();
            skeletalController.Update();
            if (this.personVisuals != null)
            {
                this.personVisuals.Dispose();
                this.personVisuals = null;
            }
            // The marker must go before the base teardown clears node, because DestroyMarker calls
            // node.RemoveChild.
            if (this.marker)
                DestroyMarker();
            base.DestroyVisualization();
        }

        private void CreateMarker()
        {
            // This guards against a second marker. Names combine Id and ObjectId so each guy's
            // marker entity and node are distinct in the scene manager.
            if (this.markerNode != null)
            {
                Logging.Warn("Creating a marker of {0} {1} although we already had one!", Id, ObjectId);
                return;
            }
            markerEntity = ClientMain.App.Scene.SceneManager.CreateEntity(Id + " " + ObjectId + " marker", "overhead_symbol.mesh");
            // The child node starts 60 units above the guy, stretched 1.5 times vertically; Update
            // then sets its position and rotation every frame.
            markerNode = (SceneNode)node.CreateChild(Id + " " + ObjectId + " marker node", new Vector3(0, 60, 0));
            markerNode.Scale(1, 1.5f, 1);
            markerNode.AttachObject(markerEntity);
        }

        private void DestroyMarker()
        {
            if (this.markerNode == null)
            {
                Logging.Warn("Destroying a marker of {0} {1} although we didn't have one!", Id, ObjectId);
                return;
            }
            // Teardown runs in order (detach, unlink, destroy, dispose) so neither the entity nor
            // the node is destroyed while still attached.
            markerNode.DetachObject(markerEntity);
            node.RemoveChild(markerNode);
            ClientMain.App.Scene.SceneManager.DestroyEntity(markerEntity);
            markerEntity.Dispose();
            markerEntity = null;
            ClientMain.App.Scene.SceneManager.DestroySceneNode(markerNode);
            markerNode.Dispose();
            this.markerNode = null;
        }

        protected override void UpdateVisualization(bool initCall)
        {
            // A changed PersonInfo means a different look, so the whole visualization is rebuilt
            // instead of patched.
            if (!initCall && this.personInfo._WasUpdated)
            {
                DestroyVisualization();
                CreateVisualization();
                return;
            }

            this.node.Position = this.Location.Position;
            this.node.Orientation = this.Location.Orientation;

            // Creates or removes the marker when its network value changed. CreateMarker and
            // DestroyMarker only log a warning if the marker is already in the requested state.
            if (this.marker._WasUpdated)
            {
                if (this.marker) CreateMarker();
                else DestroyMarker();
            }
        }

        /// <summary>
        /// Guys use no texture animation; only the skeletal controller animates them.
        /// </summary>
        public TextureAnimation GetTextureController()
        {
            return null;
        }

        public SkeletalAnimation GetSkeletalController()
        {
            return skeletalController;
        }
    }
}
