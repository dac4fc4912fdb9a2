namespace Seltalia.Crazytv.GameState
{
    using System;
    using System.Collections.Generic;
    using Seltalia.Crazytv.GameSystem.Network;
    using Seltalia.Crazytv.GameSystem.SaveLoad;
    using Seltalia.Crazytv.GameSystem.Types;
    using Seltalia.Util.LogSystem;
    using Seltalia.Util.Threading;
    using Seltalia.Util.Xml;
    using Seltalia.Serialization;

    [Serializable]
    public abstract class GameObject : NetworkedClass, IDisposable, ISaveLoadEvents
    {
        /// <summary>
        /// This counter is used to generate object ids *on the server*. For clients, the negative counter variant is used.
        /// </summary>
        static int objectIdCountServer = 1;
        /// <summary>
        /// This counter is used to generate object ids *on the client* when no object id is given.
        /// It starts with -1 and is decremented each time it is used. 0 is allowed as object id and refers to the game state itself.
        /// </summary>
        static int objectIdCountClient = -1;

        [NonSerialized]
        bool initCalled = false;

        /// <summary>
        /// The object id of the game object. Never changed during the entire object life.
        /// </summary>
        int objectId;

        /// <summary>
        /// Whether this game object has been registered at the game state.
        /// </summary>
        bool isRegisteredGameObject;

        protected bool isClientOnly = false;

        private bool wasDisposed = false;

        [NonSerialized]
        private bool hasSceneRepresentation = false;

        /// <summary>
        /// A delegate for list-triggered events.
        /// Called when an object is added to or removed from a list.
        /// </summary>        
        /// <param name="id">id of the GameObject which triggers the event</param>
        /// <param name="added">changed id added or removed</param>
        public delegate void GameObjectListChangedHandler(int id, bool added);

        /// <summary>
        /// A delegate for advertising agency events
        /// Called when an AdvertisingOffer is added or removed.
        /// </summary>
        /// <param name="advertisingOffer">the AdvertisingOffer that was added or removed</param>
        /// <param name="added">true if added, false is removed</param>
        /// <param name="contractor">Player</param>
        public delegate void AdvertisingOffersChangedHandler(AdvertisingOffer advertisingOffer, bool added, Player contractor);

        /// <summary>
        /// A delegate for advertising agency events
        /// Called when an AdvertisingContract is added or removed.
        /// </summary>
        /// <param name="advertisingContract">the AdvertisingContract that was added or removed</param>
        /// <param name="added">true if added, false is removed</param>
        public delegate void AdvertisingContractsChangedHandler(AdvertisingContract advertisingContract, bool added);

        /// <summary>
        /// Returns the global (server-side) object id counter.
        /// </summary>
        public static int GetObjectIdCountServer()
        {
            // Save and load read and restore this value, so ids given after a load continue from
            // the saved counter.
            return objectIdCountServer;
        }

        /// <summary>
        /// Sets the global (server-side) object id counter.
        /// </summary>
        /// <param name="value"></param>
        public static void SetObjectIdCountServer(int value)
        {
            objectIdCountServer = value;
        }

        /// <summary>
        /// Serializes the id counters using the binary formatter, not part of the standard game object data (load/save)
        /// </summary>
        /// <param name="serializer"></param>
        /// <param name="output"></param>
        public static void SerializeIdCounter(System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer, System.IO.Stream output)
        {
            serializer.Serialize(output, objectIdCountServer);
            // The client counter is written after the server counter, and DeserializeIdCounter
            // reads them back in the same order.
            serializer.Serialize(output, objectIdCountClient);
        }

        /// <summary>
        /// Serializes the global static data into a save data record
        /// </summary>
        /// <param name="staticNode">The static data node to serialize to</param>
        public static void SerializeStaticData(XmlEditorNode staticNode, SerializationContext context)
        {
            // Only the server counter goes into the XML save data. The client counter is saved
            // only by the binary SerializeIdCounter.
            Factory<int>.Get().SerializeCompleteXml(objectIdCountServer, staticNode.AppendChildNode(new XmlEditorNode("ObjectIdCount")), context);
        }

        /// <summary>
        /// Deserializes the global static data from a save data record
        /// </summary>
        /// <param name="staticNode">The static data to deserialize from</param>
        public static void DeserializeStaticData(XmlEditorNode staticNode, SerializationContext context)
        {
            objectIdCountServer = Factory<int>.Get().DeserializeXml(staticNode.GetFirstChildNamed("ObjectIdCount"), context);
        }

        /// <summary>
        /// Deserializes the id counters using the binary formatter, not part of the standard game object data (load/save)
        /// </summary>
        /// <param name="deserializer"></param>
        /// <param name="input"></param>
        public static void DeserializeIdCounter(System.Runtime.Serialization.Formatters.Binary.BinaryFormatter deserializer, System.IO.Stream input)
        {
            objectIdCountServer = (int)deserializer.Deserialize(input);
            objectIdCountClient = (int)deserializer.Deserialize(input);
        }

        public override int? Network_ObjectId
        {
            get
            {
                return objectId;
            }
        }

        /// <summary>
        /// Returns the object id of the game object, unique per game state.
        /// </summary>
        public int ObjectId
        {
            get
            {
                return objectId;
            }
        }

        /// <summary>
        /// Returns true if this game object has been registered at the game state.
        /// </summary>
        protected bool IsRegisteredGameObject
        {
            get
            {
                return isRegisteredGameObject;
            }
        }

        public bool HasSceneRepresentation
        {
            get
            {
                return hasSceneRepresentation;
            }
        }

        /// <summary>
        /// Used when receiving a serialized game object. The object id is read from the stream.
        /// </summary>
        protected GameObject(int objectId)
            : base()
        {
            this.objectId = objectId;
            // The id comes from the stream, so neither counter is advanced. The object is always
            // registered.
            RegisterThisObject();
        }

        /// <summary>
        /// Used when creating the game object on the server. The object id is automatically created and assigned.
        /// </summary>
        public GameObject()
        {
            Init(true);
        }

        public GameObject(bool register)
        {
            Init(register);
        }

        private void Init(bool register)
        {
            if (ThreadManager.IsClient)
            {
                // Post-decrement: the first client object gets -1 and the counter moves to -2.
                // Server objects get 1, 2, 3 and so on.
                objectId = objectIdCountClient--;
                isClientOnly = true;
            }
            else
            {
                objectId = objectIdCountServer++;
            }

            if (register)
                RegisterThisObject();
        }

        private void RegisterThisObject()
        {
            isRegisteredGameObject = true;
            Game game;

            if (ThreadManager.IsClient)
                game = ClientMain.App.gameState;
            else
                game = ClientMain.App.Server.gameState;

            // Registering with no game state throws, except for id 0, which is the game state
            // itself being built.
            if (game != null)
                game.RegisterObject(this);
            else if (this.objectId != 0) // object id 0 refers to the game state itself
                throw new Exception("We need to have a game state when we register objects!");
        }

        /// <summary>
        /// Reaching the finalizer means Dispose was never called. The object is still cleaned up,
        /// but it is not unregistered from the game state.
        /// </summary>
        ~GameObject()
        {
            if (!wasDisposed)
            {
                if (isRegisteredGameObject)
                    Logging.Warn("{0} - {1}: A registered game object was just finalized. That shouldn't happen, they should always be disposed manually, else bad things will happen.", objectId, GetType().Name);

                Dispose(false);
            }
        }

        public void Dispose()
        {
            if (!wasDisposed)
            {  
                if (isRegisteredGameObject)
                {
                    if (ThreadManager.IsClient)
                        this.On_ClientDispose();
                    else
                        this.On_ServerDispose();

                    // Unregistering is skipped when there is no game instance or the calling
                    // thread is not a registered thread.
                    if (Game.Instance != null && ThreadManager.IsRegisteredThread)
                        Game.Instance.UnregisterObject(this);
                }

                // wasDisposed is set only after cleanup, so a second Dispose call does nothing.
                Dispose(true);

                GC.SuppressFinalize(this);

                wasDisposed = true;
            }
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Unregistered objects have nothing to release here. Subclasses that override this
            // should call the base method.
            if (!isRegisteredGameObject)
                return;

            try
            {
                // The local updater is notified only on an explicit Dispose on the client, never
                // from the finalizer.
                if (isDisposing && ThreadManager.IsClient)
                    LocalUpdater.Updater.NotifyGameObjectDispose(this);
            }
            catch (Exception e)
            {
                try
                {
                    Logging.Error("Game object {0} '{1}' was garbage collected, apparently - shouldn't happen. {2}",
                        objectId, GetType(), e);
                }
                catch { }
            }
        }

        public override bool Equals(object obj)
        {
            // Equality depends only on the object id, so two instances with the same id count as
            // equal even if their types differ.
            return obj is GameObject && ((GameObject)obj).objectId == objectId;
        }

        public override int GetHashCode()
        {
            return objectId.GetHashCode();
        }

        /// <summary>
        /// Marks this game object as having a scene representation.
        /// Returns false if it already had one or if the object was disposed.
        /// </summary>
        public virtual bool NotifySceneCreate()
        {
            // The flag is set even when the object was already disposed, so a later call still
            // returns false until NotifySceneDestroy is called.
            if (hasSceneRepresentation)
                return false;
            hasSceneRepresentation = true;
            return !wasDisposed;
        }

        /// <summary>
        /// Marks this game object as no longer having a scene representation.
        /// </summary>
        public virtual void NotifySceneDestroy()
        {
            hasSceneRepresentation = false;
        }

        /// <summary>
        /// Initializes the game object once, calling the client or server variant and then the common variant.
        /// </summary>
        public void OnInitObject(bool isSaveGame)
        {
            // initCalled is not serialized, so a deserialized copy can run initialization once
            // again.
            if (initCalled)
                return;

            initCalled = true;
            if (ThreadManager.IsClient)
                OnInitObjectClient();
            else
                OnInitObjectServer(isSaveGame);

            OnInitObjectCommon(isSaveGame);
        }

        /// <summary>
        /// Initialization that runs only on the client.
        /// </summary>
        protected virtual void OnInitObjectClient()
        {
        }

        /// <summary>
        /// Initialization that runs only on the server.
        /// </summary>
        protected virtual void OnInitObjectServer(bool isSaveGame)
        {
        }

        /// <summary>
        /// Initialization that runs on both the server and the client.
        /// </summary>
        protected virtual void OnInitObjectCommon(bool isSaveGame)
        {
        }

        /// <summary>
        /// Returns a string representing the game object. Contains the object id too.
        /// </summary>
        public override string ToString()
        {
            string[] typeName = base.ToString().Split('.');
            // For example, object 12 of type Seltalia.Crazytv.GameState.Player is shown as "12 «
            // Player »".
            return String.Format("{0} « {1} »", objectId.ToString(), typeName[typeName.Length - 1]);
        }

        /// <summary>
        /// Returns the game objects name.
        /// </summary>
        public virtual string GetName()
        {
            Logging.Warn("Tried to receive the Name but GetName() method has not been overriden");
            string[] typeName = base.ToString().Split('.');
            return typeName[typeName.Length - 1];
        }

        /// <summary>
        /// If the object is registered and residing on the server, it is passed to the update streamer so that the changes are sent to the clients.
        /// </summary>
        /// <param name="notifyParents">Whether to notify parents that have references to this game object or not.</param>
        /// <param name="notifyChildren">Whether to notify children that are referenced by this game object or not.</param>
        public override void _NotifyDirty(bool notifyParents, bool notifyChildren)
        {
            // Only registered objects on the server are sent to clients through the update
            // streamer.
            if (isRegisteredGameObject && ThreadManager.IsServer)
                GameUpdateStreamer.NotifyDirty(this);

            base._NotifyDirty(notifyParents, notifyChildren);
        }

        public virtual void On_ClientDispose()
        {
        }

        public virtual void On_ServerDispose()
        {
        }

        public virtual void On_CurrentDayEnding()
        {
        }

        public virtual void On_EmployeesLeavingEarlier()
        {
        }

        public virtual void On_NextDayBeginning()
        {
        }

        /// <summary>
        /// Called when the slot timer has progressed.
        /// </summary>
        public virtual void On_NextSlot()
        {
        }

        /// <summary>
        /// Called when the minute counter has progressed.
        /// </summary>
        public virtual void On_NextMinute()
        {
        }

        /// <summary>
        /// Called when the hour counter has progressed.
        /// </summary>
        public virtual void On_NextHour()
        {
        }

        /// <summary>
        /// Called when the frame counter has progressed.
        /// </summary>
        public virtual void On_NextFrame()
        {
        }

        /// <summary>
        /// Called for the simulation step.
        /// </summary>
        public virtual void On_SimulationUpdate()
        {
        }

        /// <summary>
        /// Called for updates inside the rendering engine.
        /// </summary>
        public virtual void On_RenderUpdate()
        {
        }

        /// <summary>
        /// Event that is invoked when a game state gets saved.
        /// </summary>
        public virtual void OnPreSaveGame()
        {
        }

        /// <summary>
        /// Event that is invoked after a game state save was complete.
        /// </summary>
        public virtual void OnPostSaveGame()
        {
        }

        /// <summary>
        /// Event that is invoked after a game state load was complete.
        /// Initializes the object as a loaded save game.
        /// </summary>
        public virtual void OnPostLoadGame()
        {
            // A loaded object is initialized as a save game. An object created over the network is
            // initialized with false instead.
            OnInitObject(true);
        }

        public override void NetClass_ObjectCreated()
        {
            base.NetClass_ObjectCreated();
            OnInitObject(false);
        }
    }

    /// <summary>
    /// This class provides data and algorithms for assigning advertisements to offers of the game in the "Advertisment Agency".
    /// </summary>
    [Serializable]
    public class AdvertisementManager : GameObject, INamedSlotContainer
    {
        /// <summary>
        /// Id of the ad which is generated next
        /// </summary>
        protected int currentAdId;

        /// <summary>
        /// Give a list of advertisement categories (basic/premium)
        /// </summary>
        protected List<int> categories;

        /// <summary>
        /// Give the count of advertisements that is generated each day
        /// </summary>
        protected int adCount = 0;

        /// <summary>
        /// A randomizer to generate the count of targets that should be applied to an advertisement
        /// </summary>
        protected Seltalia.Util.Calculation.ProbabilityRandomizer<int> targetCountRandomizer;

        /// <summary>
        /// Sets if random ads should be offered at the beginning of a day
        /// Default is true
        /// </summary>
        protected readonly NetworkVar<bool> createRandomAds = new NetworkVar<bool>();

        public bool ContainsSlot(string name)
        {
            return (GetSlot(name) != null);
        }

        public IGameObjectContainer GetSlot(string name)
        {
            // Only the offer list is offered as a named slot. Any other name returns null, so
            // ContainsSlot returns false for it.
            if (name == offeredAdvertisements.Name)
                return offeredAdvertisements;
            else
                return null;
        }

        /// <summary>
        /// Give a list of advertisement offers of the day
        /// </summary>
        protected readonly GameObjectList<AdvertisingOffer> offeredAdvertisements;

        public GameObjectList<AdvertisingOffer> OfferedAdvertisements
        {
            get { return offeredAdvertisements; }
        }

        public bool CreateRandomAds
        {
            get
            {
                return createRandomAds;
            }
            set
            {
                createRandomAds.Set(value);
            }
        }

        public AdvertisementManager(int objectId)
            : base(objectId)
        {
        }

        public AdvertisementManager()
        {
            offeredAdvertisements.Initialize("AdvertisementOffers", ObjectId);
            offeredAdvertisements.GameObjectRemoved += (sender, e) =>
            {
                // Each removed offer is replaced by a new one while random ads are enabled, which
                // keeps the daily count steady.
                if (createRandomAds)
                    CreateAdOffer();
            };

            this.createRandomAds.Set(true);
            // The constructor needs Game.Instance and its TechData to exist already.
            this.adCount = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.advertisement_count);
        }

        /// <summary>
        /// This method is called after the next day has begun
        /// All ads are removed and the according count of new ads is generated
        /// </summary>
        public void NextDayBegins()
        {
            if (!createRandomAds)
                return;

            // Clearing the list does not seem to go through the removal handler, otherwise the ads
            // would be refilled twice.
            offeredAdvertisements.Clear();

            //calculate min and max tv standard
            int minTvStandardClient = int.MaxValue;
            // With no stations, min stays at int.MaxValue and max at int.MinValue, and both are
            // passed on unchanged.
            int maxTvStandardClient = int.MinValue;
            foreach (Station station in Game.Instance.Stations)
            {
                int tvStandard = station.TechTree.getTechLevel(TechData.TechType.bigger_transmitter);
                if (tvStandard > maxTvStandardClient)
                    maxTvStandardClient = tvStandard;
                if (tvStandard < minTvStandardClient)
                    minTvStandardClient = tvStandard;
            }

            //calculate categories
            categories = GameData.Instance.AdvertisementData.GetPossibleCategories(minTvStandardClient, maxTvStandardClient);

            //create randomizer for target audience count
            targetCountRandomizer = new Seltalia.Util.Calculation.ProbabilityRandomizer<int>();
            {//calculate weights for target counts
                int i = GameData.Instance.AdvertisementData.GetTargetWeightPhase(Game.Instance.Time.WorkDay);
                // Target counts 1 to 4 are weighted by the phase of the current work day.
                for (int j = 1; j <= 4; j++)
                {
                    int weight = GameData.Instance.AdvertisementData.GetTargetWeight(i, j);
                    targetCountRandomizer.Add(weight, j);
                }
            }

            for(int i=0; i<adCount; i++)
                CreateAdOffer();
        }

        /// <summary>
        /// Creates and assigns the data for one new ad offer
        /// </summary>
        private void CreateAdOffer()
        {
            // categories is set only in NextDayBegins. A removal before the first day begins would
            // find it null.
            if (Game.Instance.AdvertisingCompanies.Count == 0 || categories.Count == 0)
                return;

            Advertisement ad = new Advertisement();

            int category = categories[Seltalia.Util.Random.Next(categories.Count)];

            ad.NameId = "ad" + currentAdId;
            ad.AdvertisingCompany = Game.Instance.AdvertisingCompanies[Seltalia.Util.Random.Next(Game.Instance.AdvertisingCompanies.Count)];
            ad.TimeLimit = GameData.Instance.AdvertisementData.GetRandomTimeLimit(category);
            ad.Broadcasts = GameData.Instance.AdvertisementData.GetRandomBroadcasts(category);
            ad.TechLevel = GameData.Instance.AdvertisementData.GetTechLevel(category);

            //generate audience categories
            List<AudienceCategory> audienceCategories = new List<AudienceCategory>();
            foreach (AudienceCategory ac in Enum.GetValues(typeof(AudienceCategory)))
                if (ac != AudienceCategory.MassMarket)
                    audienceCategories.Add(ac);

            //generate random target count
            int targetCount = 0;
            // When the randomizer returns nothing, no offer is made and currentAdId stays the
            // same.
            if (!targetCountRandomizer.TryNext(ref targetCount))
                return;

            //randomly assign target audience categories
            if (targetCount == 4)
            {//always assign all categories if target audience count is 4
                foreach (AudienceCategory ac in audienceCategories)
                    ad.TargetAudiences.Add(ac);
            }
            else
            {
                for (int i = 0; i < targetCount; i++)
                {//randomly assign ad categories
                    int num = Seltalia.Util.Random.Next(audienceCategories.Count);
                    ad.TargetAudiences.Add(audienceCategories[num]);
                    audienceCategories.RemoveAt(num);
                }
            }

            //calculate eyeballs per break
            float averageStations = GameData.Instance.AdvertisementData.GetParam(category);
            float randomStations = GameData.Instance.AdvertisementData.GetRandomFactor(category);
            // The station count is divided as an integer before the Max, so 5 stations gives 5/2 =
            // 2. An average of 4 and a factor of 1.5 then gives 4/2*1.5 = 3.
            float stations = averageStations / Math.Max(1, (float)(Game.Instance.Stations.Count/2)) * randomStations;
            float maxPossibleViewers = 0;
            int maxViewers;
            foreach (AudienceCategory ac in ad.TargetAudiences)
            {
                maxViewers = DailyEventManager.GetMaxWatcherCount(GameData.Instance.AdvertisementData.GetTechLevel(category), ac);
                maxPossibleViewers += maxViewers * GameData.Instance.TimeConsumeData.GetMaxConsume(ac);
            }
            float eyeBallFactor = GameData.Instance.AdvertisementData.GetTargetFactor(ad.TargetAudiences.Count);
            int ePerBreak = (int)System.Math.Round(stations * maxPossibleViewers * eyeBallFactor);
            ad.ViewersPerBreak = Seltalia.Util.Calculation.MathHelper.Round(ePerBreak, GameData.Instance.SignificantDigits);

            //calculate base value            
            int baseValue = GameData.Instance.AdvertisementData.GetRandomValue(category);
            int value = baseValue;

            //calculate value in dependence of time limit and broadcasts
            value -= (int)System.Math.Round(baseValue * Math.Max(ad.TimeLimit - 1, 0) * GameData.Instance.AdvertisementData.ValueFactorTimelimit);
            value += (int)System.Math.Round(baseValue * Math.Max(ad.Broadcasts.Value - 1, 0) * GameData.Instance.AdvertisementData.ValueFactorBroadcasts);

            ad.Value = Seltalia.Util.Calculation.MathHelper.Round(value, GameData.Instance.SignificantDigits);

            //calculate penalty
            int penalty = (int)(ad.Value * GameData.Instance.AdvertisementData.GetPenalty(category));
            ad.Penalty = Seltalia.Util.Calculation.MathHelper.Round(penalty, GameData.Instance.SignificantDigits);

            AdvertisingOffer offer = new AdvertisingOffer();
            offer.Advertisement = ad;
            offeredAdvertisements.Add(offer);
            // The id goes up only after a successful add, so the "ad" names stay sequential with
            // no gaps.
            currentAdId++;
        }
    }

    /// <summary>
    /// Base class for all GameState.Players.
    /// </summary>

    [Serializable]
    public abstract class Player : GameObject
    {
        protected readonly NetworkVar<Station> station = new NetworkVar<Station>();
        public Station Station
        {
            get { return station; }
        }

        protected readonly NetworkVar<string> firstName = new NetworkVar<string>();
        public string FirstName
        {
            get { return firstName; }
            set { firstName.Set(value); }
        }

        protected readonly NetworkVar<string> lastName = new NetworkVar<string>();
        public string LastName
        {
            get { return lastName; }
            set { lastName.Set(value); }
        }

        protected readonly NetworkVar<Avatar> avatar = new NetworkVar<Avatar>();
        public Avatar Avatar
        {
            get { return avatar; }
        }

        protected readonly NetworkVar<ulong> clientID = new NetworkVar<ulong>();
        public ulong ClientID
        {
            get { return clientID; }
            set { clientID.Set(value); }
        }

        protected readonly NetworkVar<byte> floor = new NetworkVar<byte>();
        private void OnFloorChanged()
        {
            // The player stays visible only while on the same floor as the local player.
            if (FloorLevel == Game.Instance.GetLocalPlayer().FloorLevel)
                Visible = true;
            else
                Visible = false;
        }

        public byte FloorLevel
        {
            get { return floor; }
            set
            {
                // Setting the same floor again is skipped so no change event is raised.
                if (value == floor)
                    return;
                floor.Set(value);
            }
        }

        public Player(int objectId)
            : base(objectId)
        {
        }

        public Boolean Visible
        {
            get
            {
                if (this.Avatar == null)
                    return false;
                return Avatar.Visible;
            }
            set
            {
                if (this.Avatar == null)
                    return;
                Avatar.Visible = value;
            }
        }

        public override void NetClass_ObjectCreated()
        {
            base.NetClass_ObjectCreated();
            // The floor handler is attached only for objects created over the network, not for
            // those built with the station constructor.
            floor.ValueHasChanged += OnFloorChanged;
        }

        public Player(Station station)
        {
            this.station.Set(station);
            FloorLevel = Game.Instance.Elevator.GetLevelOf(station);
        }

        public virtual void SetAvatar(Avatar avatar)
        {
            this.avatar.Set(avatar);
            avatar.Player = this;
        }
    }

    [Serializable]
    public abstract class AiPlayer : Player
    {
        [Network(isNetworked = false)]
        protected Lobby lobby;

        protected List<Tuple<TimeData, Action>> timeTable;

        public AiPlayer(int objectId) : base(objectId)
        {

        }

        public AiPlayer(Station station) : base(station)
        {
            lobby = Game.Instance.Elevator.NeutralStation;
            timeTable = new List<Tuple<TimeData, Action>>();
            Game.Instance.Time.UpdaterNextDayBegin.Add(this);
            Game.Instance.Time.UpdaterNextMinute.Add(this);
        }

        public override void On_NextDayBeginning()
        {
            base.On_NextDayBeginning();
            // Entries scheduled after the end of work are moved to now plus their overrun. For
            // example, end 18:00 and entry 19:30 gives now + 90 minutes. Entries at or before the
            // end of work are dropped.
            List<Tuple<TimeData, Action>> timeTableCopy = new List<Tuple<TimeData, Action>>(timeTable);
            timeTable.Clear();
            TimeData endWork = new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour), 0);
            for (int i = 0; i < timeTableCopy.Count; i++)
            {
                Tuple<TimeData, Action> time = timeTableCopy[i];
                if (time.Item1 > endWork)
                {
                    TimeData newTime = Game.Instance.Time.GetCurrentTimeData() + new TimeData(0, endWork.DifferenceInMinutes(time.Item1));
                    // Each pass removes the current element and steps i back, so the index stays
                    // at 0 until the copy is empty.
                    timeTableCopy.Remove(time);
                    timeTable.Add(new Tuple<TimeData, Action>(newTime, time.Item2));
                    i--;
                }
                else
                {
                    timeTableCopy.Remove(time);
                    i--;
                }
            }
        }

        public override void On_NextMinute()
        {
            base.On_NextMinute();
            // At most one due action runs per minute. Removing it inside foreach is allowed only
            // because the loop breaks right after.
            foreach (Tuple<TimeData, Action> time in timeTable)
            {
                if (Game.Instance.Time.GetCurrentTimeData() >= time.Item1)
                {
                    // The action runs before its entry is removed. MakeLobbyTour adds its next
                    // tour entry during this call.
                    time.Item2();
                    timeTable.Remove(time);
                    break;
                }
            }
        }

        protected void MakeLobbyTour()
        {
            // The next tour is scheduled first, so the tours keep repeating even when this one
            // picks no rooms.
            timeTable.Add(new Tuple<TimeData, Action>(Game.Instance.Time.GetCurrentTimeData() + new TimeData(0, GameData.Instance.AIData.GetRandomLobbyTourInterval()),
                MakeLobbyTour));
            List<Room> targetRooms = new List<Room>();
            List<AILobbyTourTarget> targets = new List<AILobbyTourTarget>();
            foreach (AILobbyTourTarget target in Enum.GetValues(typeof(AILobbyTourTarget)))
            {
                targets.Add(target);
            }
            while (targets.Count > 0)
            {
                // Targets are drawn without replacement. Drawing Nothing ends the selection, so
                // the tour can stop with any number of rooms chosen.
                AILobbyTourTarget rnd = targets[Seltalia.Util.Random.Next(0, targets.Count)];
                if (rnd == AILobbyTourTarget.None)
                    break;
                switch (rnd)
                {
                    case AILobbyTourTarget.Bank:
                        targetRooms.Add(lobby.Bank);
                        break;
                    case AILobbyTourTarget.AuctionHouse:
                        targetRooms.Add(lobby.AuctionHouse);
                        break;
                    case AILobbyTourTarget.AdAgency:
                        targetRooms.Add(lobby.AdAgency);
                        break;
                }
                targets.Remove(rnd);
            }
            if (targetRooms.Count == 0)
                return;
            
            JobFramework.Tasks.Task lobbyTour = new JobFramework.Tasks.AIOpenRoom(lobby.LobbyElevator);

            foreach (Room room in targetRooms)
            {
                // Each stop wraps the previous task, building the chain from the stops and the
                // lobby elevator.
                lobbyTour = new JobFramework.Tasks.AIOpenRoom(room, GameData.Instance.AIData.GetRandomWaitingTime(int.MaxValue), false, 0, OnLobbyTourStopOver, lobbyTour);
            }
            this.Avatar.ActiveJobManager.SetTask(this.Avatar, lobbyTour);
        }

        protected virtual void OnLobbyTourStopOver()
        {
            
        }

        public override void SetAvatar(Avatar avatar)
        {
            base.SetAvatar(avatar);
            FloorLevel = lobby.FloorLevel;
            // The AI avatar starts hidden at the lobby elevator, and the lobby's job manager takes
            // it over.
            this.Avatar.Location = lobby.LobbyElevator.ScenePoints[ScenePointTags.Avatar_01.ToString()].Location;
            this.Avatar.Visible = false;
            this.Avatar.ActiveJobManager.RemoveGuy(this.Avatar);
            lobby.JobManager.AddGuy(this.Avatar);
        }

        protected virtual void OnGameOver()
        {
            // This detaches the player from the day-begin and per-minute timers that the station
            // constructor added it to.
            Game.Instance.Time.UpdaterNextDayBegin.Remove(this);
            Game.Instance.Time.UpdaterNextMinute.Remove(this);
        }
    }
}
