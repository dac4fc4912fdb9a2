/*
 * Models a placed room on a station floor: its identity, random visual version, scene points,
 * fixed NPCs, sabotage state and the mapping between its own cell grid and world cells. A new room
 * gets a unique id from a static counter and is set up by Init. AddGameLogic then loads scene
 * points and NPCs and hands them to a job manager. The dispose overrides undo the client- and
 * server-side links. CubefarmRoom adds a single worker slot that runs an attribute level-up
 * process and keeps its NPC count in step with the tech tree. EmptyTile picks a corridor mesh and
 * orientation from fixed layout tables, using seeds derived from its cell position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Seltalia.MudTV.AseParser;
using Seltalia.Util;
using Seltalia.Util.Calculation;
using Seltalia.Util.Threading;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Point = System.Drawing.Point;
using Mogre;
using Orientation = Seltalia.Crazytv.GameState.Orientation;
using PathFinderMesh = Seltalia.Crazytv.GameState.Pathfinding.NetworkedPathFinder.PathFinderMesh;
using Vector3 = Mogre.Vector3;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// represents a room in a station building including room specific data and logic (not to be mixed up with room type!, for instance <see cref="TechData.RoomType"/>)
    /// </summary>
    [Serializable, System.Diagnostics.DebuggerDisplay("Room  «{RoomTypeId}» ({ObjectId}), station={Station}")]
    public class Room : VisualRoom
    {
        /// <summary>
        /// Set once AddGameLogic has run, so later calls return at once and scene points and
        /// persons are not added twice.
        /// </summary>
        protected readonly NetworkVar<bool> hasAlreadyBeenCreated = null;
        /// <summary>
        /// Stays null for corridors and public rooms; only non-public rooms get their own manager
        /// in AddGameLogic, and server dispose clears it.
        /// </summary>
        protected JobManager jobManager = null;
        /// <summary>
        /// Scene points keyed by name, filled by AddGameLogic; their positions are converted to
        /// world positions there, and server dispose disposes every entry.
        /// </summary>
        protected readonly NetworkDictionary<string, ScenePoint> scenePoints = null;
        /// <summary>
        /// Index of the visual variant, drawn at random when a new room is built.
        /// </summary>
        protected readonly NetworkVar<int> version = null;
        protected readonly NetworkVar<ElevatorStation> elevatorStation = null;
        /// <summary>
        /// Unique room id of the form type_objectId_counter, built in the full constructor.
        /// </summary>
        protected readonly NetworkVar<string> id = null;

        /// <summary>
        /// Set from outside through WalkableMesh; server dispose removes it from the floor's
        /// pathfinder and then clears it.
        /// </summary>
        private PathFinderMesh walkableMesh = null;
        /// <summary>
        /// Holds the current sabotage, or null when none; GetAmbientId switches on it.
        /// </summary>
        protected readonly NetworkVar<Sabotage> activeSabotage = null;
        protected readonly NetworkVar<bool> disabled = null;

        public event Action SabotageTriggered;


        public JobManager JobManager { get { return jobManager; } }
        public NetworkDictionary<string, ScenePoint> ScenePoints { get { return scenePoints; } }
        public int Version { get { return version; } }
        public ElevatorStation ElevatorStation { get { return elevatorStation; } }
        /// <summary>
        /// Null when the elevator station is not a Station, which is why the dispose and creation
        /// hooks check it first.
        /// </summary>
        protected Station Station { get { return this.ElevatorStation as Station; } }

        public string Id { get { return id; } }
        public PathFinderMesh WalkableMesh { set { walkableMesh = value; } get { return walkableMesh; } }

        public Sabotage ActiveSabotage { get { return activeSabotage; } }

        public bool Disabled
        {
            get { return disabled; }
            set { disabled.Set(value); }
        }

        public int Price
        {
            get
            {
                // The tech tree modifies the room type's base build cost, and the result is
                // rounded to an int before significant-digit rounding; GetBuildingCosts applies
                // the same steps using the local player's tech tree.
                int value = (int)System.Math.Round(ElevatorStation.TechTree.modifyValue(TechData.Modifier.rooms_price, GameData.Instance.RoomData.GetBuildCost(RoomTypeId)));
                return MathHelper.Round(value, GameData.Instance.SignificantDigits);
            }
        }

        /// <summary>
        /// Static counter shared by every room and appended to each new id so ids stay unique; it
        /// must be saved and restored through the two methods below, or ids created after loading
        /// could repeat earlier ones.
        /// </summary>
        static int roomIdCounter = 0;
        
        // Note: Serialization relevant
        public static int GetRoomIdCounter()
        {
            return roomIdCounter;
        }

        // Note: Serialization relevant
        public static void SetRoomIdCounter(int value)
        {
            roomIdCounter = value;
        }

        /// <summary>
        /// Constructor for loaded rooms (new Room(station, type, position, orientation) in order to create new rooms)
        /// </summary>
        /// <param name="objectId"></param>
        public Room(int objectId) : base(objectId) { }

        /// <summary>
        /// Constructor for new non-elevator rooms (use this one instead of new Room(objectId) when creating NEW rooms)
        /// </summary>
        /// <param name="station"></param>
        /// <param name="roomTypeId"></param>
        /// <param name="position"></param>
        /// <param name="orientation"></param>
        public Room(ElevatorStation station, string roomTypeId, Point position, Orientation orientation) :
            this(station, roomTypeId, position, orientation, false) { }

        /// <summary>
        /// Constructor for new non-elevator rooms (including temp rooms for building menu visualization)
        /// </summary>
        /// <param name="station"></param>
        /// <param name="roomTypeId"></param>
        /// <param name="position"></param>
        /// <param name="orientation"></param>
        /// <param name="isTemporaryRoom">set to TRUE to create new temporary room (lives only for building menu)</param>
        public Room(ElevatorStation station, string roomTypeId, Point position, Orientation orientation, bool isTemporaryRoom) :
            base(true)
        {
            // Post-increments the shared counter; for example with type "kitchen", ObjectId 42 and
            // counter 7 the id is "kitchen_42_7" and the counter becomes 8.
            this.id.Set(roomTypeId + "_" + ObjectId + "_" + roomIdCounter++);
            this.elevatorStation.Set(station);
            this.roomTypeId.Set(roomTypeId);
            CellOrientation = orientation;
            CellPosition = position;
            // Picks a random visual version from the count the room data gives for this type.
            this.version.Set(Seltalia.Util.Random.Next(GameData.Instance.RoomData.GetVersionCount(roomTypeId)));
            // Init runs last, once id, station, type, cell orientation, position and version are
            // all set.
            Init(isTemporaryRoom);
        }

        /// <summary>
        /// Lets subclasses build a room with only Init, without the id, station, type and position
        /// setup of the public constructor.
        /// </summary>
        protected Room(bool temporaryRoom) : base(true)
        {
            Init(temporaryRoom);
        }

        /// <summary>
        /// This is called on the clients when a new Room object gets added on the server.
        /// </summary>
        public override void NetClass_ObjectCreated()
        {
            base.NetClass_ObjectCreated();
            // The room is only registered with the floor when its station is a Station.
            if (Station != null)
            {
                Station.Floor.ClientNewRoom(this);
            }
        }
        /// <summary>
        /// A room's own job manager starts when AddGameLogic creates it; a loaded one starts here.
        /// </summary>
        protected override void OnInitObjectServer(bool isSaveGame)
        {
            base.OnInitObjectServer(isSaveGame);
            // Rooms without their own job manager (corridors, public rooms, or rooms whose game
            // logic has not been added) skip this step.
            if (jobManager != null)
                jobManager.OnInitObjectServer(isSaveGame);
        }

        public override void On_ClientDispose()
        {
            // The in-game view is hidden and the room is taken off the floor before base cleanup
            // runs.
            ClientMain.ModeGame.HideInGameOf(this);
            if (Station != null && Station.Floor != null)
            {
                Station.Floor.ClientRemoveRoom(this);
            }
            base.On_ClientDispose();
        }

        public override void On_ServerDispose()
        {
            // Teardown order: job manager first, then the pathfinding mesh, then scene points,
            // then the base; each reference is checked because any of them may be missing.
            if (jobManager != null)
                jobManager.Dispose();

            jobManager = null;
            if (WalkableMesh != null && Station != null && Station.Floor != null && Station.Floor.Pathfinder != null)
            {
                Station.Floor.Pathfinder.RemoveMesh(WalkableMesh);
            }
            WalkableMesh = null;
            ScenePoints.DisposeWithEntries();
            base.On_ServerDispose();
        }

        public void GetWalkableMeshInfo(out string walkableMeshName, out Vector3 worldPos, out Quaternion worldOri)
        {
            // GetData is called first so meshName and Location are filled before they are read.
            GetData();
            // Drops the first five characters of the room mesh name; for example
            // "room_corridorA_O00.mesh" becomes "walkablemesh_corridorA_O00.mesh".
            walkableMeshName = "walkablemesh_" + ((string)meshName).Substring(5);
            worldPos = Location.Position;
            worldOri = Location.Orientation;
        }

        public override bool Visible 
        { 
            get
            {
                return base.Visible;
            }

            set
            {
                // Scene points follow the room's visibility, and they are updated before the base
                // property is set.
                foreach (ScenePoint point in ScenePoints.Values)
                {
                    point.Visible = value;
                }

                base.Visible = value;
            }
        }

        /// <summary>
        /// adds logic to room which is necessary for adding ingame representation of the room.
        /// </summary>
        public void AddGameLogic()
        {
            if (this.hasAlreadyBeenCreated)
                return;

            // Corridors get no scene points, job manager or fixed persons, but are still marked as
            // created below.
            if (roomTypeId != "corridor")
            {
                var points = SceneDataLoader.GetRoomScenePoints(this);
                scenePoints.AddAll(points);

                foreach (ScenePoint point in ScenePoints.Values)
                {
                    var position = point.Location.Position;
                    // Scene point positions from the scene data are converted to world positions
                    // by the floor pathfinder's logic manager before the job managers use them.
                    position = ElevatorStation.Floor.Pathfinder.GetInternalPathfinder().LogicManager.GetWorldPosition(position);
                    point.Location.Position = position;
                }
                // Public rooms (only the kitchen) share the station's job manager; every other
                // room gets its own.
                if (this.IsPublic())
                {
                    ElevatorStation.JobManager.InitScenePoints(this);
                }
                else
                {
                    // Reception, ad agency and bank rooms get a JobManager built with the flags
                    // false, true; every other non-public room gets true, false.
                    if (roomTypeId == "reception" || roomTypeId == "adagency" || roomTypeId == "bank")
                        jobManager = new JobManager(false, true);
                    else
                        jobManager = new JobManager(true, false);

                    JobManager.InitScenePoints(this);
                }

                // Runs after a job manager has been chosen, because AddFixedPerson registers each
                // person with JobManager.
                AddFixedPersons();
            }
            this.hasAlreadyBeenCreated.Set(true);
        }

        /// <summary>
        /// removes logic ingame stuff from room.
        /// </summary>
        public void RemoveGameLogic()
        {
            // Does nothing unless AddGameLogic has run; only public rooms need to remove their
            // points from the station's shared job manager.
            if (!this.hasAlreadyBeenCreated)
                return;

            if (this.IsPublic())
            {
                ElevatorStation.JobManager.RemoveScenePoints(this);
            }

            RemoveFixedPersons();
        }

        void RemoveFixedPersons()
        {
        }

        /// <summary>
        /// Adds the fixed persons.
        /// </summary>
        protected virtual void AddFixedPersons()
        {
            // Each scene person in the room data becomes one worker, numbered 0, 1, 2 and so on so
            // their ids differ.
            List<ScenePerson> persons = SceneDataLoader.GetRoomPersons(this);

            int uniqueId = 0;
            foreach (ScenePerson person in persons)
            {
                AddFixedPerson(person, uniqueId++);
            }
        }

        protected void AddFixedPerson(ScenePerson person, int uniqueId)
        {
            // The id combines the station's object id, this room's id and the per-room number, for
            // example "5_kitchen_42_7_0".
            string ID = ElevatorStation.ObjectId + "_" + this.Id + "_" + uniqueId;
            Worker scenePerson = CreateScenePerson(person, ID);

            scenePerson.GenderRole = new GenderRole(JobType.NPC);

            JobFramework.Tasks.Task task;
            // A scene person whose task is "Idle" gets an Idle task; any other task string becomes
            // DoNothing.
            if (person.Task == "Idle")
            {
                task = new JobFramework.Tasks.Idle();
            }
            else
            {
                task = new JobFramework.Tasks.DoNothing();
            }
            scenePerson.WorkRoom = this;
            // The worker is added to the room's job manager, given its task, and then listed among
            // the station's employees.
            JobManager.AddGuy(scenePerson);
            JobManager.SetTask(scenePerson, task, modifyTime: true);
            ElevatorStation.Employees.Add(scenePerson);
        }

        private Worker CreateScenePerson(ScenePerson person, string id)
        {
            Worker worker;
            // Gender is chosen at random for every scene person, whether or not a person file is
            // given.
            bool male = Seltalia.Util.Random.Next(0, 2) == 1;
            string personFile = person.RandomPersonFile;
            // With no person file, a temporary Person receives a random appearance in standard
            // clothes, its person info is copied into the worker, and the temporary object is
            // disposed.
            if (string.IsNullOrEmpty(personFile))
            {
                var tempPerson = new Person("tempPerson");
                tempPerson.clothes = new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.Clothes.standard, 0);
                tempPerson.SetRandomAppearance(male);
                var personInfo = tempPerson.getPersonInfo();
                tempPerson.Dispose();

                worker = new Worker(id, personInfo, ElevatorStation, new System.Drawing.Point(CellPosition.X, CellPosition.Y), System.Drawing.PointF.Empty, 3.14f);
            }
            else
            {
                worker = new Worker(id, male, "---", "---", ElevatorStation, new System.Drawing.Point(CellPosition.X, CellPosition.Y), System.Drawing.PointF.Empty, 3.14f);
                // Otherwise the worker is made with placeholder names and then loaded from the
                // given file under shared/persons.
                worker.LoadPerson(System.IO.Path.Combine("shared/persons", personFile));
            }

            // The person's local position is rotated by the room's orientation and offset by the
            // room's position, then converted to a world position like the scene points; yaw is
            // the room yaw plus the person's yaw.
            Vector3 position = Location.Position + Location.Orientation * person.Location.Position;
            position = ElevatorStation.Floor.Pathfinder.GetInternalPathfinder().LogicManager.GetWorldPosition(position);
            worker.Location.Position = position;
            worker.Location.Yaw = Location.Yaw + person.Location.Yaw;
            worker.Tags = person.Tags;
            worker.Visible = person.Visible;
            // BasePrice is set to int.MinValue for scene workers.
            worker.BasePrice = int.MinValue;

            // Every EmployeeAttribute gets a random value from Next(1, 6) before
            // MiddleAttributePoints adjusts the set.
            foreach (int i in Enum.GetValues(typeof(EmployeeAttribute)))
                worker[(EmployeeAttribute)i] = (byte)Seltalia.Util.Random.Next(1, 6);

            worker.MiddleAttributePoints();

            return worker;
        }

        public void OnSabotageTriggered(Sabotage sabotage)
        {
            // Starts the sabotage's particle effect and refreshes the room ambient, which
            // GetAmbientId bases on ActiveSabotage, before raising SabotageTriggered.
            TriggerParticle(sabotage.ParticleTrigger);

            ClientMain.ModeGame.ChangeRoomsAmbient(this);

            if (SabotageTriggered != null)
                SabotageTriggered();
        }

        public void OnSabotageFinished(Sabotage sabotage)
        {
            StopParticle(sabotage.ParticleTrigger);

            ClientMain.ModeGame.ChangeRoomsAmbient(this);
        }
        public void AddSabotage(Sabotage sabotage)
        {
            // Only records the sabotage; visual effects come from OnSabotageTriggered and
            // OnSabotageFinished.
            activeSabotage.Set(sabotage);
        }

        public void RemoveSabotage(Sabotage sabotage)
        {
            // Clears whatever sabotage is active, whatever the argument.
            activeSabotage.Set(null);
        }

        public bool IsPublic()
        {
            // The kitchen is the only public room type; it shares the station job manager in
            // AddGameLogic and RemoveGameLogic.
            if (roomTypeId == "kitchen")
                return true;
            return false;
        }
         
        public bool ContainsCell(Point cell)
        {
            // The bounds are inclusive; for example with Left 2, Right 4, Top 1, Bottom 3, the
            // cell (4, 3) matches and (5, 3) does not.
            for (int xl = Left, xr = Right; xl <= xr; xl++)
                if (cell.X == xl)
                    for (int yt = Top, yb = Bottom; yt <= yb; yt++)
                        if (cell.Y == yt)
                            return true;
            return false;
        }

        public void ForEachCell(Action<int, int> action)
        {
            // Visits every cell from Left to Right and Top to Bottom inclusive, going through one
            // column at a time.
            for (int xl = Left, xr = Right; xl <= xr; xl++)
                for (int yt = Top, yb = Bottom; yt <= yb; yt++)
                    action(xl, yt);
        }

        public Size Size
        {
            get { return GameData.Instance.RoomData.GetRoomSize(roomTypeId); }
        }
        public Point[] Doors
        {
            get { return GameData.Instance.RoomData.GetDoors(roomTypeId); }
        }
        public Point[] WorldDoors
        {
            get
            {
                // Door positions come from the room type template and are mapped one by one into
                // world cells with RoomToWorld.
                Point[] doors = Doors;
                Point[] worldDoors = new Point[doors.Count()];
                for (int i = 0; i < doors.Count(); i++)
                    worldDoors[i] = RoomToWorld(doors[i]);
                return worldDoors;
            }
        }
        public bool HasDoorAt(Point point)
        {
            foreach (Point p in WorldDoors)
                if (p == point)
                    return true;
            return false;
        }

        /// <summary>
        /// Maps a template cell to a world cell by rotating it inside the room's unrotated size and
        /// then adding CellPosition; for width 3 and height 2, template (0, 0) becomes (1, 0) at
        /// Ninety, (2, 1) at Oneeighty and (0, 2) at Twoseventy, each plus CellPosition.
        /// </summary>
        public Point RoomToWorld(Point templatePosition)
        {
            if (CellOrientation == Orientation.Zero)
            {
                return templatePosition.Add(CellPosition);
            }
            if (CellOrientation == Orientation.Ninety)
            {
                Size size = Size;
                return new Point(size.Height - 1 - templatePosition.Y, templatePosition.X).Add(CellPosition);
            }
            if (CellOrientation == Orientation.Oneeighty)
            {
                Size size = Size;
                return new Point(size.Width - 1 - templatePosition.X, Size.Height - 1 - templatePosition.Y).Add(CellPosition);
            }
            if (CellOrientation == Orientation.Twoseventy)
            {
                return new Point(templatePosition.Y, Size.Width - 1 - templatePosition.X).Add(CellPosition);
            }
            // Any orientation other than the four handled values throws.
            throw new Exception("Invalid orientation value: " + CellOrientation);
        }

        /// <summary>
        /// Inverse of RoomToWorld: subtracts CellPosition, then undoes the rotation; for width 3
        /// and height 2 at Ninety, offset (1, 0) gives back (0, 0).
        /// </summary>
        public Point WorldToRoom(Point worldCell)
        {
            worldCell = worldCell.Subtract(CellPosition);
            if (CellOrientation == Orientation.Zero)
            {
                return worldCell;
            }
            if (CellOrientation == Orientation.Ninety)
            {
                return new Point(worldCell.Y, Size.Height - 1 - worldCell.X);
            }
            if (CellOrientation == Orientation.Oneeighty)
            {
                Size size = Size;
                return new Point(size.Width - 1 - worldCell.X, Size.Height - 1 - worldCell.Y);
            }
            if (CellOrientation == Orientation.Twoseventy)
            {
                return new Point(Size.Width - 1 - worldCell.Y, worldCell.X);
            }
            throw new Exception("Invalid orientation value: " + CellOrientation);
        }

        /// <summary>
        /// Rotates a direction about the vertical axis by the room orientation, keeping y; for
        /// example at Ninety (x, y, z) becomes (-z, y, x). No position offset is applied.
        /// </summary>
        public Vector3 WorldToRoom(Vector3 vector)
        {
            if (CellOrientation == Orientation.Zero)
            {
                return vector;
            }
            if (CellOrientation == Orientation.Ninety)
            {
                return new Vector3(-vector.z, vector.y, vector.x);
            }
            if (CellOrientation == Orientation.Oneeighty)
            {
                return new Vector3(-vector.x, vector.y, -vector.z);
            }
            if (CellOrientation == Orientation.Twoseventy)
            {
                return new Vector3(vector.z, vector.y, -vector.x);
            }
            throw new Exception("Invalid orientation value: " + CellOrientation);
        }

        public override string GetName()
        {
            // The display name is the localized text for the room type id.
            return ClientMain.AppData.Loc.Get(RoomTypeId);
        }

        public virtual string GetAmbientId()
        {
            // While a sabotage is active, the ambient id is the sabotage name, not the room type.
            if (ActiveSabotage == null)
                return RoomTypeId;
            else
                return ActiveSabotage.Name;
        }

        /// <summary>
        /// A room type counts as locked only if a "&lt;type&gt;_enabled" modifier exists and the
        /// local player's tech tree gives it the value 0; types with no such modifier are never
        /// locked.
        /// </summary>
        public static bool IsLocked(string roomTypeId)
        {
            return Game.Instance.TechData.stringToModifier.ContainsKey(roomTypeId + "_enabled") &&
                ClientMain.App.Player.Station.TechTree.modifyValue(Game.Instance.TechData.stringToModifier[roomTypeId + "_enabled"]) == 0;
        }
        
        public static bool EnoughMoneyForRoom(string roomTypeId)
        {
            return Game.Instance.GetLocalPlayer().Station.Money >= GetBuildingCosts(roomTypeId);
        }

        public static int GetBuildingCosts(string roomTypeId)
        {
            int value = (int)System.Math.Round(ClientMain.App.Player.Station.TechTree.modifyValue(TechData.Modifier.rooms_price, GameData.Instance.RoomData.GetBuildCost(roomTypeId)));
            return MathHelper.Round(value, GameData.Instance.SignificantDigits);
        }
    }

    /// <summary>
    /// A cube farm room with one worker slot: a worker placed in it runs a WorkerAttributeLevelUp
    /// process and is released when the attribute is raised, and the room keeps a number of fixed
    /// NPCs set by the tech tree.
    /// </summary>
    [Serializable]
    public class CubefarmRoom : Room, INamedSlotContainer
    {
        /// <summary>
        /// The single slot a player fills; its add and remove events drive the level-up process.
        /// </summary>
        protected readonly NetworkVar<WorkerSlot> worker = null;
        /// <summary>
        /// The running level-up process, or null when the slot is idle; TerminateProcess disposes
        /// and clears it.
        /// </summary>
        protected readonly NetworkVar<WorkerAttributeLevelUp> process = null;
        protected readonly NetworkVar<bool> attributeRiseInProgress = null;
        /// <summary>
        /// Delegate clients call to end the process; it is disposed in Dispose.
        /// </summary>
        protected readonly NetworkVar<ClientToServerDelegate> releaseWorker = null;
        /// <summary>
        /// Template taken from the first scene person, kept so more copies can be added when the
        /// tech tree changes.
        /// </summary>
        private ScenePerson fixedPerson;
        /// <summary>
        /// Number of fixed persons added so far; it also serves as the next unique id suffix.
        /// </summary>
        private int fixedPersonsCount;

        public WorkerSlot Worker { get { return worker; } }
        public WorkerAttributeLevelUp Process { get { return process; } }
        public bool AttributeRiseInProgress 
        {
            get { return (bool)attributeRiseInProgress; }
            set { attributeRiseInProgress.Set(value); }
        }
        public ClientToServerDelegate ReleaseWorkerDelegation { get { return releaseWorker; } }

        public CubefarmRoom(int objectId) : base(objectId) { }

        public CubefarmRoom(Station station, Point position, Orientation orientation) :
            base(station, "cubefarm", position, orientation)
        {
            this.worker.Set(new WorkerSlot(0, ObjectId));

            this.releaseWorker.Set(new ClientToServerDelegate(TerminateProcess));
            
            this.attributeRiseInProgress.Set(false);

            // OnInitObject runs only after the slot, delegate and flag exist, since the server
            // init hooks up the slot events.
            OnInitObject(false);
        }

        protected override void OnInitObjectServer(bool isSaveGame)
        {
            base.OnInitObjectServer(isSaveGame);
            Worker.ObjectAdded += WorkerAdded;
            Worker.ObjectRemoved += Worker_ObjectRemoved;

            // New processes are wired in AddWorker; a process loaded from a save is wired to this
            // room's handlers here instead.
            if ((isSaveGame) && (Process != null))
            {
                Process.GuiUpdateRequired += OnGuiUpdateRequired;
                Process.AttributeRaised += OnAttributeRaised;
            }
        }

        protected override void OnInitObjectCommon(bool isSaveGame)
        {
            base.OnInitObjectCommon(isSaveGame);
            // Subscribed for every cube farm instance; Dispose removes the handler.
            Station.TechTree.OnTechTreeChanged += OnTechTreeChanged;
        }

        protected override void AddFixedPersons()
        {
            List<ScenePerson> persons = SceneDataLoader.GetRoomPersons(this);

            // Uses only the first scene person; this throws if the room data lists none.
            fixedPerson = persons[0];

            // Target NPC count is the default of the cubefarm_npc_start_count modifier plus the
            // more_workers tech level; for example 2 plus level 1 gives 3 persons.
            int employeeCount = (int)Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.cubefarm_npc_start_count) + Station.TechTree.getTechLevel(TechData.TechType.more_workers);
            
            for (int i = 0; i < employeeCount; ++i)
            {
                AddFixedPerson(fixedPerson, fixedPersonsCount);
                fixedPersonsCount++;
            }
        }
        void Worker_ObjectRemoved(NamedDataSlot<Worker> arg1, Worker arg2)
        {
            WorkerRemoved(arg2);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                ReleaseWorkerDelegation.Dispose();
                // Unsubscribes the handler added in OnInitObjectCommon so the tech tree stops
                // calling into a disposed room.
                Station.TechTree.OnTechTreeChanged -= OnTechTreeChanged;
            }
            base.Dispose(isDisposing);
        }

        private void WorkerAdded(NamedDataSlot<Worker> slot, Worker worker)
        {
            AddWorker(worker.ObjectId);
        }

        private void AddWorker(int workerID)
        {
            AddWorker(Game.Instance.GetObject(workerID) as Worker);
        }

        private void AddWorker(Worker worker)
        {
            // A process is created and wired only when none exists; an existing one is reused and
            // only its arrival flag is reset.
            if (Process == null)
            {
                process.Set(new WorkerAttributeLevelUp(worker));
                Process.Room = this;

                Process.GuiUpdateRequired += OnGuiUpdateRequired;
                Process.AttributeRaised += OnAttributeRaised;
            }

            Process.IsWorkerArrived = false;

            // The worker gets a StartWork task for this room, and every player of the station is
            // told the slot changed.
            worker.Station.JobManager.SetTask(worker, new JobFramework.Tasks.StartWork(this), modifyTime: true);

            Game.Instance.SendMultipleAddressMessage(Station.Players, new GameActions.ServerToClient.WorkerChangedMessage(MadGui.PopupType.Cubefarm, this));
        }

        private void WorkerRemoved()
        {
            WorkerRemoved(Worker.Object);
        }
        
        private void WorkerRemoved(Worker worker)
        {
            // Ends the worker's production job and clears the rise flag before the worker goes
            // back to the pool.
            JobManager.Production_OnQuitWork(worker);

            attributeRiseInProgress.Set(false);

            // Removing before adding leaves the worker in FreeEmployees exactly once, even if it
            // was already there.
            if (ElevatorStation.FreeEmployees.Contains(worker))
            {
                ElevatorStation.FreeEmployees.Remove(worker);
            }
            ElevatorStation.FreeEmployees.Add(worker);

            if (Process != null)
            {
                // Terminating the process also empties the slot.
                TerminateProcess();
            }

            Game.Instance.SendMultipleAddressMessage(Station.Players, new GameActions.ServerToClient.WorkerChangedMessage(MadGui.PopupType.Cubefarm, this));
        }

        private void OnGuiUpdateRequired()
        {
            Game.Instance.SendMultipleAddressMessage(Station.Players, new GameActions.ServerToClient.GuiUpdateRequiredMessage(MadGui.PopupType.Cubefarm, this));
        }

        private void OnAttributeRaised()
        {
            // If the slot is already empty when the attribute is raised, nothing is sent or reset.
            if (Worker.Object == null)
            {
                return;
            }

            attributeRiseInProgress.Set(false);

            // Players are told which worker improved; the worker is then released through
            // WorkerRemoved, and the GUI is asked to refresh.
            Game.Instance.SendMultipleAddressMessage(Station.Players, new GameActions.ServerToClient.AttributeRaisedMessage(this, Worker.Object.ObjectId));

            WorkerRemoved();
            
            OnGuiUpdateRequired();
        }

        void OnTechTreeChanged()
        {
            // A changed tech tree can change the process length, so the remaining duration is
            // recomputed for the attribute being raised.
            if ((Process != null) && (!Process.LevelUpAttributeIsNull))
            {
                Process.SetRemainingDuration(Process.LevelUpAttribute);
            }
            
            // Only the server adds persons, and only once AddFixedPersons has stored a template.
            if (ThreadManager.IsServer && GameData.Instance != null)
            if (fixedPerson != null)
            {
                int employeeCount = (int)Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.cubefarm_npc_start_count) + Station.TechTree.getTechLevel(TechData.TechType.more_workers);
                // Only the difference is added; for example a new target of 4 with 3 already
                // present adds one person, and a target at or below the current count adds none.
                int toAdd = employeeCount - fixedPersonsCount;

                if (toAdd <= 0)
                    return;

                for (int i = 0; i < toAdd; i++)
                {
                    try
                    {
                        // A failure is logged and the counter still advances, so the failed number
                        // is not tried again on later changes.
                        AddFixedPerson(fixedPerson, fixedPersonsCount);
                    }
                    catch (Exception e)
                    {
                        Seltalia.Util.LogSystem.Logging.Error(e, "AddFixedPerson crashed, see bug 1242.");
                    }
                    fixedPersonsCount++;
                }
            }
        }

        public void TerminateProcess()
        {
            if (Process != null)
            {
                Process.Dispose();
            }

            // The process reference is cleared even when it was already null, and the slot is
            // emptied if it holds a worker.
            process.Set(null);

            if (Worker.Object != null)
            {
                Worker.Object = null;
            }
        }

        public bool ContainsSlot(string sName)
        {
            return (GetSlot(sName) != null);
        }

        public IGameObjectContainer GetSlot(string sName)
        {
            // Only the worker slot is named, so any other name returns null and ContainsSlot
            // returns false.
            if (Worker.DragDropName == sName)
            {
                return Worker;
            }

            return null;
        }
    }

    /// <summary>
    /// A corridor tile that fills empty cells; it picks its mesh and orientation from fixed layout
    /// tables so neighboring tiles form a pattern.
    /// </summary>
    [Serializable]
    public class EmptyTile : Room
    {
        static EmptyTile()
        {
            // Tables indexed [layout, cellX, cellY] over four layouts in 4x4 blocks; entries left
            // null fall back to the default corridor meshes.
            string[,,] types = new string[4, 4, 4];
            types[0, 0, 0] = "05";
            types[0, 0, 1] = "04";
            types[0, 0, 2] = "06";
            types[0, 1, 2] = "02";
            types[0, 2, 0] = "06";
            types[0, 2, 1] = "02";
            types[0, 2, 2] = "05";
            types[0, 2, 3] = "03";
            types[0, 3, 0] = "01";
            types[1, 0, 0] = "06";
            types[1, 2, 3] = "06";
            types[1, 3, 0] = "06";
            types[1, 3, 1] = "03";
            types[1, 3, 2] = "02";
            types[1, 3, 3] = "06";
            types[2, 0, 0] = "05";
            types[2, 1, 0] = "02";
            types[2, 2, 0] = "05";
            types[2, 2, 1] = "03";
            types[2, 2, 2] = "04";
            types[2, 2, 3] = "02";
            types[2, 3, 0] = "01";
            types[3, 0, 0] = "05";
            types[3, 0, 1] = "04";
            types[3, 0, 2] = "02";
            types[3, 0, 3] = "06";
            types[3, 1, 3] = "01";
            types[3, 2, 3] = "05";
            types[3, 3, 0] = "06";
            types[3, 3, 1] = "03";
            types[3, 3, 2] = "04";
            types[3, 3, 3] = "06";
            ventilationLayoutType = types;

            Orientation[,,] ori = new Orientation[4, 4, 4];
            ori[0, 0, 0] = Orientation.Oneeighty;
            ori[0, 0, 1] = Orientation.Oneeighty;
            ori[0, 1, 2] = Orientation.Twoseventy;
            ori[0, 2, 0] = Orientation.Ninety;
            ori[0, 2, 2] = Orientation.Oneeighty;
            ori[0, 2, 3] = Orientation.Oneeighty;
            ori[0, 3, 0] = Orientation.Ninety;
            ori[1, 0, 0] = Orientation.Twoseventy;
            ori[1, 2, 3] = Orientation.Ninety;
            ori[1, 3, 0] = Orientation.Ninety;
            ori[1, 3, 3] = Orientation.Twoseventy;
            ori[2, 0, 0] = Orientation.Twoseventy;
            ori[2, 1, 0] = Orientation.Ninety;
            ori[2, 2, 0] = Orientation.Ninety;
            ori[2, 2, 1] = Orientation.Oneeighty;
            ori[2, 2, 3] = Orientation.Oneeighty;
            ori[2, 3, 0] = Orientation.Twoseventy;
            ori[3, 0, 0] = Orientation.Oneeighty;
            ori[3, 0, 2] = Orientation.Oneeighty;
            ori[3, 1, 0] = Orientation.Ninety;
            ori[3, 1, 3] = Orientation.Twoseventy;
            ori[3, 2, 3] = Orientation.Ninety;
            ori[3, 3, 0] = Orientation.Ninety;
            ori[3, 3, 1] = Orientation.Oneeighty;
            ori[3, 3, 3] = Orientation.Twoseventy;
            ventilationLayoutOri = ori;

            // Fallback meshes, picked at random for cells with no layout entry.
            defaultCorridorMeshes = new string[]{"room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O00.mesh", "room_corridorA_O01.mesh", "room_corridorA_O02.mesh"};
        }

        protected static readonly string[,,] ventilationLayoutType;
        
        protected static readonly Orientation[,,] ventilationLayoutOri;
        
        protected static readonly string[] defaultCorridorMeshes;

        public EmptyTile(int objectId) : base(objectId) { }

        public EmptyTile(int x, int y, ElevatorStation station) : base(station, "corridor", new Point(x, y), Orientation.Zero) 
        {
            // Marks the tile as not a room and turns off auto update before the object is
            // initialized.
            isRoom.Set(false);
            SetAutoUpdate(false);

            OnInitObject(false);
        }
        
        protected override void CreateVisualization()
        {
            var scene = ClientMain.App.Scene; 
            // Cells are grouped into 4x4 blocks, and rows of blocks alternate in a two-cell
            // horizontal shift; cx identifies the block. For example at (5, 5), 5 % 8 is at least
            // 4, so there is no shift and cx = 1 * 13 + 1 * 7 = 20.
            int cx = (CellPosition.X + ((CellPosition.Y % (2 * ventilationLayoutOri.GetLength(2)) >= ventilationLayoutOri.GetLength(2)) ? 0 : ventilationLayoutOri.GetLength(1) / 2)) / ventilationLayoutOri.GetLength(1);
            cx = cx * 13 + CellPosition.Y / ventilationLayoutOri.GetLength(2) * 7;
            // Both generators use fixed seeds built from coordinates, so the same cell always gets
            // the same mesh; every cell in one block shares seedRandom's seed and so the same
            // layout.
            System.Random seedRandom = new System.Random(3 + cx);
            System.Random cellRandom = new System.Random(CellPosition.X * 13 + CellPosition.Y * 7);
            int layout = seedRandom.Next(ventilationLayoutOri.GetLength(0));
            // Position inside the block with the same shift; for example at (5, 1), 1 % 8 is below
            // 4, so the shift is 2, cellX = 7 % 4 = 3 and cellY = 1.
            int cellX = (CellPosition.X + ((CellPosition.Y % (2 * ventilationLayoutOri.GetLength(2)) >= ventilationLayoutOri.GetLength(2)) ? 0 : ventilationLayoutOri.GetLength(1) / 2)) % ventilationLayoutOri.GetLength(1);
            int cellY = CellPosition.Y % ventilationLayoutOri.GetLength(2);
            string type = ventilationLayoutType[layout, cellX, cellY];

            Orientation ori;
            int variant;
            bool tempRoom;

            if (type == null)
            {
                // layout bugs
                variant = cellRandom.Next(defaultCorridorMeshes.Length);
                type = defaultCorridorMeshes[variant];
                // Fallback cells get a random fallback mesh and one of four orientations, both
                // taken from the cell's own generator.
                ori = (Orientation)cellRandom.Next(4);
            }
            else
            {
                ori = ventilationLayoutOri[layout, cellX, cellY];
                // A table entry is turned into a mesh name by wrapping it in the corridor prefix
                // and ".mesh", and it takes the orientation stored in the table.
                type = "room_corridorA_A" + type + ".mesh";
            }
            tempRoom = false;

            // Mesh name and orientation are set before the base builds the visual.
            temporaryRoom.Set(tempRoom);
            meshName.Set(type);
            CellOrientation = ori;

            if (tempRoom)
            {
                Colorize(new Mogre.ColourValue((layout == 0 || layout == 3) ? 0 : 1, layout == 1 ? 0 : 1, (layout == 2 || layout == 3) ? 0 : 1), 0.5f);
            }

            base.CreateVisualization();
        }

        protected override void DestroyVisualization()
        {
            base.DestroyVisualization();
        }

        protected override void UpdateVisualization(bool initCall)
        {
            base.UpdateVisualization(initCall);
        }

        protected override void OnInitObjectCommon(bool isSaveGame)
        {
            base.OnInitObjectCommon(false);
        }
    }
}
