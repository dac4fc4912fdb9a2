/*
 * Holds the whole game world and runs its clock on either the client or the server, depending on
 * which side ThreadManager reports. Every game object registers here by ObjectId, so incoming
 * messages can be matched to their target and the objects can be disposed, saved or reloaded
 * together. Update cuts elapsed time into chunks that drive Time, and the day and slot hooks
 * called back through Time's updaters pass each stage on to stations, channels and managers. The
 * constructors store the new game in the application's client or server slot first, so Instance
 * can find it while the rest of setup runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using static Seltalia.Crazytv.ClientMain;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState.Campaign;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameState.JobFramework.ServerJobs;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util.LogSystem;
using Seltalia.Crazytv.GameState.JobFramework.ClientJobs;
using Seltalia.Crazytv.GameState.Auction;
using Seltalia.Crazytv.GameState.LocalUpdater;
using System.Collections.ObjectModel;
using Seltalia.Util.Threading;
using Seltalia.Serialization;


namespace Seltalia.Crazytv.GameState
{
	/// <summary>
	/// describe the game world. 
	/// a game state don't exist on it's own. it must be set as current game to do
	/// anything useful with it.
	/// </summary>
	/// 
	/// <remarks>
	/// most useful functionality is in station.
	/// the game world itself only handles clocking.
	/// </remarks>
	[Serializable]
	public class Game : GameObject, INamedSlotContainer
	{
		/// <summary>
		/// flag to prevent access to dying game
		/// </summary>
		public bool IsDying;

		/// <summary>
		/// cache witch gameObjects are present at the client.
		/// will only contain gameObjects that were created at server-side and are relevant
		/// to the client
		/// </summary>
		[Network(isNetworked = false)]
		private Dictionary<int, GameObject> gameObjects = new Dictionary<int, GameObject>(16536);

		/// <summary>
		/// on each update cycle this one will collect improvendly added gameObjects.
		/// servers usually create lot of this objects at startup, which could make this list really huge.
		/// but they are often added once and removed never on serverside.
		/// </summary>
		[Network (isNetworked = false)]
		private List<GameObject> newGameObjects = new List<GameObject>();

		/// <summary>
		/// on each update cycle this one will collect improvendly removed gameObjects.
		/// typically small.
		/// </summary>
		[Network(isNetworked = false)] private List<int> removedGameObjects = new List<int>();

		/// <summary>
		/// Outgoing message channel used by SendMultipleAddressMessage to address each player by
		/// ObjectId.
		/// </summary>
		public readonly GameActions.ServerToClient.Dispatcher ServerToClientMessageDispatcher;

        protected readonly GameObjectList<Station> stations;
		protected readonly NetworkVar<NetworkedJobManager> networkedJobManager;
		protected readonly NetworkVar<Elevator> elevator;
		protected readonly NetworkVar<Time> time;
		/// <summary>
		/// Cleared at the end of every day in On_CurrentDayEnding.
		/// </summary>
		protected readonly NetworkList<int> kitchenStations;
		protected readonly NetworkVar<DailyEventManager> dailyEvents;
        private AudienceCountCalculator audienceCalculator = new AudienceCountCalculator();
		protected readonly NetworkVar<bool> financialCrisisTriggered;
		protected readonly NetworkVar<NewsSnippetPool> newsSnippetPool;
		private TechData techData;
        protected readonly NetworkVar<GlobalDayStats> statsOfToday;
        protected readonly NetworkVar<GlobalDayStats> statsOfYesterday;
        protected readonly NetworkVar<WorkerPool> workerPool;
		protected readonly NetworkVar<MediaControllershipManager> awardManager;
		protected readonly NetworkVar<AuctionManager> auctionManager;
        protected readonly NetworkVar<AdvertisementManager> advertisementManager;
		protected readonly GameObjectList<AdvertisingCompany> advertisingCompanies;
	    protected readonly GameObjectList<Concept> conceptTemplates;

		/// <summary>
		/// Accessor of the game instance
		/// </summary>
		public static Game Instance
		{
			get
			{
				// The client reads the client application's game state. The server reads the
				// server's game state, or gets null when no server exists yet.
				if (ThreadManager.IsClient)
				{
					return App.gameState;
				}
				else if (App.Server != null)
				{
					return App.Server.gameState;
				}
				return null;
			}
		}

		/// <summary>
		/// Get's the street side length of the currently used floor.
		/// </summary>
		public static int CurrentFloorSideLength
		{
			get { return GameSettings.Instance.FloorSideLength; }
		}

		public bool ContainsSlot(string name)
		{
			return GetSlot(name) != null;
		}

		/// <summary>
		/// Only the name given to the stations list in CommonInit resolves to a container. Any
		/// other name returns null, which makes ContainsSlot false.
		/// </summary>
		public IGameObjectContainer GetSlot(string name)
		{
			if (name == stations.Name) return stations;
			return null;
		}

		protected override void Dispose(bool isDisposing)
		{
			// IsDying is true while objects are disposed, so their UnregisterObject calls return
			// early and do not touch the registry or the updaters being cleared.
			IsDying = true;
			DisposeGameObjects();
			GameEventManager.BigMessageHistory.Clear();
			base.Dispose(isDisposing);
			IsDying = false;
		}

		private void DisposeGameObjects()
		{
			// Swaps in fresh collections first, so any registration made during teardown goes into
			// an empty dictionary instead of the one being drained.
			Dictionary<int, GameObject> oldObjects = gameObjects;
			gameObjects = new Dictionary<int, GameObject>();
			removedGameObjects = new List<int>();

			try
			{
				// A failure while clearing the time updaters is logged and does not stop the
				// objects from being disposed.
				Time.UpdaterNextDayBegin.Clear();
				Time.UpdaterCurrentDayEnding.Clear();
				Time.UpdaterEmployeesLeavingEarlier.Clear();
				Time.UpdaterLogicFrame.Clear();
				Time.UpdaterNextMinute.Clear();
				Time.UpdaterNextSlot.Clear();
				Time.UpdaterRenderFrame.Clear();
				Time.UpdaterSimulation.Clear();
			}
			catch (Exception exc)
			{
				Logging.Error(exc);
			}

			if (oldObjects == null)
				return;

			int errorCount = 0;
			while (oldObjects.Count > 0)
			{
				try
				{
					// Removes each entry before disposing it, so an object whose Dispose throws is
					// not tried again on the next pass.
					GameObject gameObject = oldObjects.Values.ElementAt(0);
					oldObjects.Remove(gameObject.ObjectId);
					// Skips the game itself, because this runs inside the game's own Dispose.
					if (!ReferenceEquals(gameObject, this))
						gameObject.Dispose();
				}
				catch (Exception exc)
				{
					errorCount++;
					Logging.Error(exc);
					// Stops after the sixth failure and leaves any remaining objects undisposed.
					if (errorCount > 5)
						break;
				}
			}
		}

		public void Update(long time)
		{
			// Scaled time is processed in steps of at most 500. For example, time 600 with
			// ScaleFactor 2 gives 1200 scaled, run as 500, 500 and 200, with unscaled parts of
			// 250, 250 and 100. Each step raises one logic frame, and the render frame is raised
			// once at the end. A product of zero or less runs no steps but still raises the render
			// frame.
			long scaledRemaining = (long)(time * Time.ScaleFactor);
			while (scaledRemaining > 0)
			{
				long scaledPassed = Math.Min(500L, scaledRemaining);
				scaledRemaining -= scaledPassed;
				long unscaledPassed = (long)(scaledPassed / Time.ScaleFactor);

				if (ThreadManager.IsClient)
					UpdateClient(scaledPassed, unscaledPassed);
				else
					UpdateServer(scaledPassed, unscaledPassed);

				Time.RaiseLogicFrameUpdater();
			}
			Time.RaiseRenderFrameUpdater();
		}

		private void UpdateClient(long scaledPassed, long unscaledPassed)
		{
			// The client advances Time's simulation with scaled time, but avatars are animated
			// with unscaled time.
			Time.SimulationUpdate(scaledPassed);
			NetworkedJobManager.Update();

			foreach (Station station in stations)
			{
				foreach (Player player in station.Players)
				{
					if (player.Avatar != null)
						player.Avatar.Update(unscaledPassed);
				}
			}
		}

		private void UpdateServer(long scaledPassed, long unscaledPassed)
		{
			// The server advances the real clock, which fires the slot and day hooks of this
			// class. It also sets each avatar to its idle visual once its path is finished.
			Time.Update(scaledPassed);

			foreach (Station station in stations)
			{
				foreach (Player player in station.Players)
				{
					if (player.Avatar != null && player.Avatar.Agent.PathFinished)
						player.Avatar.Agent.VisualSetIdle();
				}
			}
		}

		public bool IsClient
		{
			get { return ThreadManager.IsClient; }
		}

		#region CreateGame()

		/// <summary>
		/// Create a game
		/// </summary>
		public Game(int objectId)
			: base(objectId)
		{
			// This constructor is used when the id is given. It only creates the client event
			// manager and does the shared setup, and it builds none of the clock or managers that
			// the parameterless constructor builds.
			GameEventManager.CreateClientInstance();
			CommonInit();
		}

        /// <summary>
        /// Create a game
        /// </summary>
        public Game()
            : base(0)
        {
			CommonInit();

			// Time must exist before the updater registrations below and before DailyEvents
			// schedules the next day's event.
			time.Set(new Time());

			this._buildConceptTemplates();

			networkedJobManager.Set(new NetworkedJobManager());
            
			elevator.Set(new Elevator(this));

			statsOfToday.Set(new GlobalDayStats());

            // Subscribes the game to the slot and day hooks, which the Time updaters call back
            // through the On_ overrides below.
            Time.UpdaterNextSlot.Add(this);
            Time.UpdaterCurrentDayEnding.Add(this);
            Time.UpdaterEmployeesLeavingEarlier.Add(this);
			Time.UpdaterNextDayBegin.Add(this);
			

            dailyEvents.Set(new DailyEventManager());

            DailyEvents.MakeNextDaysEvent();

            AudienceCalculator.Initialize(true);
            newsSnippetPool.Set(new NewsSnippetPool());
			auctionManager.Set(new AuctionManager());
			awardManager.Set(new MediaControllershipManager());
			advertisementManager.Set(new AdvertisementManager());

            // Runs after every manager has been set.
            OnInitObject(false);
		}

		private void CommonInit()
		{
			if (ThreadManager.IsClient)
			{
				// The game is published here before anything else, so Instance returns it while
				// the constructors and other initialisation code are still running.
				ClientMain.App.gameState = this;
			}
			else
			{
				ClientMain.App.Server.gameState = this;
			}

			// Registers the game under its own ObjectId, which is 0 for the parameterless
			// constructor. Dictionary.Add throws if that id is already taken.
			RegisterObject(this);
            this.TechData = new TechData();
			GameData.CreateInstance();
			stations.Initialize("Stations", ObjectId);
		    conceptTemplates.Initialize("ConceptTemplates", ObjectId);
			WatchData.Init();
			Schedule.Init();
        }

	    public static Game CreateServer()
	    {
            // Instance is checked before construction, because the constructor replaces the
            // application's stored game state.
            if (Instance != null) throw new InvalidOperationException("only one instance allowed!");
	        Game game = new Game();
	        // GameLoader gets the new game and the settings. Its result is not kept.
	        new GameLoader(game, GameSettings.Instance);
	        return game;
	    }
        public static Game CreateServer(GameSettings gameSettings)
        {
            if (Instance != null) throw new InvalidOperationException("only one instance allowed!");
            Game game = new Game();
            new GameLoader(game, gameSettings);
            return game;
        }

        #endregion

		// Client Tick
		private void ClientDayEnds()
		{
			
			// Only single-player games autosave. The interval defaults to 1 day, and a value of 0
			// or less turns autosave off. With an interval of 3, saves happen on work days 3, 6, 9
			// and so on.
			if (! GameSettings.Instance.IsMultiplayer)
			{
				int autosaveInterval = App.AppData.Int.Get("Misc.Autosave.dayInterval", 1);
				if (autosaveInterval > 0 && Instance.Time.WorkDay%autosaveInterval == 0)
				{
					Logging.Info("Autosaving day {0}", Instance.Time.WorkDay);
					ClientMain.ModeGame.AutoSave();
				}
			}
		}
		
		// Server Tick
		public override void On_CurrentDayEnding()
		{
            Logging.Info("Server is preparing to end the old day, {0}", Time.WorkDay);
	        base.On_CurrentDayEnding();

	        // Order of the day-end steps: the stations close their day, then global stats are
	        // calculated, then award ranking and categories are worked out. Prize money is
	        // scheduled for the next work day at the awards show end time. The crisis flag is
	        // reset, the next day's event is rolled, and game events and the day-ended message go
	        // out for each station.
	        foreach (Station station in Stations)
	        {
	            station.CurrentDayEnding();
	        }

	        kitchenStations.Clear();
            
            Logging.Info("End of day calculation of {0}a", Instance.Time.WorkDay);
            this.StatsOfToday.DoEndOfDayCalculation(Time.WorkDay);

            this.MediaManager.CalculateAwardRanking();
            this.MediaManager.DefineCategories();
            
            this.Time.ControlledServerUpdater.Add(new DayTimeData(Time.WorkDay + 1, GameData.Instance.AwardsShowEnd), this.MediaManager.PayPriceMoney);

	        FinancialCrisisTriggered = false;
	        Instance.DailyEvents.MakeNextDaysEvent();

	        foreach (var studio in stations)
	        {
	            GameEventManager.ServerInstance.CallGameEvent(
	                new ConditionArgs(studio, new Condition_NoMoneyEndOfDay(studio.Money)));
	            GameEventManager.ServerInstance.CallGameEvent(
	                new ConditionArgs(studio, Condition_DayRise.CreateForAudience(studio.Stats.MarketShare[Time.WorkDay])));
	            GameEventManager.ServerInstance.CallGameEvent(
	                 new ConditionArgs(studio, Condition_DayRise.CreateForAudience(studio.Stats.DayWatchAmount[Time.WorkDay])));

				// Stations that are game over still get the condition events but are not sent the
				// day-ended message.
				if (!studio.IsGameOver)
					SendMultipleAddressMessage(studio, new DayEndedMessage(Time.WorkDay));
	        }

            Logging.Info("Server has finished to end the old day, {0}", Time.WorkDay);
		}

        public override void On_EmployeesLeavingEarlier()
        {
            base.On_EmployeesLeavingEarlier();
			bool kitchenExists;

			// Employees leave early only in stations whose floor has no room of type "kitchen". A
			// single kitchen room is enough to keep them.
			foreach (Station s in Stations)
            {
				kitchenExists = false;
				foreach (Room r in s.Floor.Rooms)
				{
					if (r.RoomTypeId == "kitchen")
						kitchenExists = true;						
				}
				if (!kitchenExists)
            		s.EmployeesLeave();
            }
        }
        
		public override void On_NextDayBeginning()
		{
            Logging.Info("Server is preparing to begin the new day, {0}", Time.WorkDay);
		    base.On_NextDayBeginning();

			foreach (Station station in Stations)
			{
				station.NextDayBegins();
			}

            // Rotates the stats: the old yesterday is disposed, today becomes yesterday, and a
            // fresh object becomes today. The same instance therefore moves from today to
            // yesterday rather than being copied.
            if (this.StatsOfYesterday != null)
                this.StatsOfYesterday.Dispose();
            this.statsOfYesterday.Set(this.StatsOfToday);
			    
            this.statsOfToday.Set(new GlobalDayStats());

		    this.AdvertisementManager.NextDayBegins();
			this.AuctionManager.NextDayBegins();
			this.NewsSnippetPool.GenerateRandomSnippets();

            Logging.Info("Server has finished to begin the new day, {0}", Time.WorkDay);
		}

		public void SendMultipleAddressMessage(Station station, MessageBody message)
		{
			SendMultipleAddressMessage(station.Players, message);
		}

		public void SendMultipleAddressMessage(ReadOnlyCollection<Player> recievers, MessageBody message)
		{
			foreach (Player player in recievers)
			{
				// Sends one header per player, addressed by the player's ObjectId. A station with
				// no players gets nothing.
				ServerToClientMessageDispatcher.Dispatch(new MessageHeader(player.ObjectId, message));
			}
		}

		public void SendMessageToAllClients(MessageBody message)
		{
			// Goes through Instance, not this, for the station list and the sending.
			foreach (Station station in Instance.Stations)
			{
				Instance.SendMultipleAddressMessage(station, message);
			}
		}

		private void _buildConceptTemplates()
		{
			// Builds one concept template per value of each of the movie, series and show genre
			// enums.
			foreach (GenreMovie genre in Enum.GetValues(typeof (GenreMovie)))
			{
				Concept concept = new Concept(new Movie(genre));
                this.conceptTemplates.Add(concept);
			}
			foreach (GenreSeries genre in Enum.GetValues(typeof(GenreSeries)))
			{
				Concept concept = new Concept(new Series(genre, true));
                this.conceptTemplates.Add(concept);
			}
			foreach (GenreShow genre in Enum.GetValues(typeof(GenreShow)))
			{
				Concept concept = new Concept(new Show(genre));
                this.conceptTemplates.Add(concept);
			}
		}

		public override void On_NextSlot()
		{
			base.On_NextSlot();

			// Uses two separate passes. Every channel in every station clears its lead-in and
			// fanbase before any channel runs OnNextSlot.
			foreach (Station studio in this.stations)
			{
				foreach (Channel channelInStudio in studio.Channels)
				{
					channelInStudio.ClearLeadInAndFanbase();
				}
			}

			foreach (Station studio in this.stations)
			{
				foreach (Channel channelInStudio in studio.Channels)
				{
					channelInStudio.OnNextSlot();
				}
			}
		}

		public bool DayCanEnd()
		{
			// Returns false at the first station that refuses. With no stations the result is
			// true.
			foreach (Station studio in this.stations)
			{
				if (!studio.DayCanEnd())
					return false;
			}

			Logging.Info("All stations reported that the day can now end.");

			return true;
		}

	    public override void OnPreSaveGame()
		{
			base.OnPreSaveGame();
			EachGameObject(go => go.OnPreSaveGame());
		}

		public override void OnPostSaveGame()
		{
			base.OnPostSaveGame();
			EachGameObject(go => go.OnPostSaveGame());
		}

		public override void OnPostLoadGame()
		{
			base.OnPostLoadGame();
			// Rebuilds the shared data and the schedule and watch data before the objects' own
			// post-load hooks run.
			GameData.CreateInstance();
			Schedule.Init();
			WatchData.Init();
		    EachGameObject(go => go.OnPostLoadGame());
		}

        private void EachGameObject(Action<GameObject> action)
        {
            // Works on a copy of the values, so the action can register or unregister objects
            // without changing the dictionary being enumerated. Game instances are skipped because
            // the game's hook already runs through its override.
            var values = new List<GameObject>(gameObjects.Values);
            foreach (GameObject gameObject in values)
            {
                if (gameObject is Game) continue;
                action(gameObject);
            }
        }

        protected override void OnInitObjectClient()
        {
            base.OnInitObjectClient();
            // Client-side end of day is handled by ClientDayEnds, which does the autosave.
            Updater.AddCurrentDayEnding(null, ClientDayEnds);

            // Balance History für die Vortage initialisieren
            if (ClientMain.ModeGame.BalanceSheet != null)
            {
                // Fills the balance history up to the previous work day.
                ClientMain.ModeGame.BalanceSheet.FillWithData(this.Time.WorkDay - 1, false);
            }
        }

		public override void OnPreSerialization(SerializationContext context)
		{
			base.OnPreSerialization(context);
		}

		public override void OnPostSerialization(SerializationContext context)
		{
			base.OnPostSerialization(context);
		}

		public override void OnPreDeserialization(SerializationContext context)
		{
			base.OnPreDeserialization(context);
		}

		public override void OnPostDeserialization(SerializationContext context)
		{
			base.OnPostDeserialization(context);
		}

		#region Debug
        
		/// <summary>
		/// Because of Conditional("DEBUG"), calls to this method are removed from builds without
		/// the DEBUG symbol.
		/// </summary>
		[Conditional("DEBUG")]
		public void GiveMoney(int money)
		{
			GameActions.ClientToServer.Dispatcher.Dispatch(new IncreaseMoneyMessage(money));
		}

        public void LogGameObjectsDistribution()
        {
            try
            {
                const string NAMESPACE = "Seltalia.Crazytv.GameState.";
                Dictionary<Type, int> countByType = new Dictionary<Type, int>();
                Type type;
                int count;
                foreach (GameObject gameObject in gameObjects.Values)
                {
                    type = gameObject.GetType();
                    count = 0;
                    // TryGetValue leaves count at 0 for a type not seen yet, so the first object
                    // of a type stores 1.
                    countByType.TryGetValue(type, out count);
                    countByType[type] = count + 1;
                }
                StringBuilder sb = new StringBuilder();
                string typeName;
                // Lines are sorted by count in ascending order. A count of 1234 prints as "
                // 1,234", padded to 6 characters. Type names in the game-state namespace have that
                // prefix removed.
                foreach (var pair in countByType.OrderBy(p => p.Value))
                {
                    sb.Append(pair.Value.ToString("###,###").PadLeft(6)).Append(' ');
                    typeName = pair.Key.ToString();
                    if (!typeName.StartsWith(NAMESPACE))
                    {
                        sb.Append(typeName);
                    }
                    else
                    {
                        sb.Append(typeName, NAMESPACE.Length, typeName.Length - NAMESPACE.Length);
                    }
                    sb.Append(Environment.NewLine);
                }
                Logging.Info(sb.ToString());
            }
            catch (Exception e)
            {
                // Any failure is only logged as a warning.
                Logging.Warn(e);
            }
        }

		#endregion

		#region GameObject-Management

		/// <summary>
		/// register a game object with this game
		/// needed so the client (and later on, the server) can hande return messages
		/// that are identified by the object id.
		/// 
		/// can be called before or after the object id is set.
		/// useful on creation.
		/// </summary>
        public void RegisterObject(GameObject item)
        {
			// Dictionary.Add throws on an ObjectId that is already present. Each object is also
			// queued in newGameObjects.
			gameObjects.Add(item.ObjectId, item);
			newGameObjects.Add(item);
        }

        /// <summary>
        /// unregister a game object from this game
        /// and remove it from all updaters of the game time.
        /// </summary>
        public void UnregisterObject(GameObject item)
        {
			if (IsDying)
				return;

			// Records the id in removedGameObjects and takes the object out of all eight time
			// updaters, so no further day, slot, minute or frame callbacks reach it.
			removedGameObjects.Add(item.ObjectId);
			gameObjects.Remove(item.ObjectId);
			Time.UpdaterNextDayBegin.Remove(item);
            Time.UpdaterCurrentDayEnding.Remove(item);
			Time.UpdaterEmployeesLeavingEarlier.Remove(item);
            Time.UpdaterLogicFrame.Remove(item);
            Time.UpdaterNextMinute.Remove(item);
            Time.UpdaterNextSlot.Remove(item);
			Time.UpdaterRenderFrame.Remove(item);
            Time.UpdaterSimulation.Remove(item);
        }

        /// <summary>
        /// queries a single gameObject, identified by it's objectId.
        /// </summary>
        public GameObject GetObject(int objectId)
        {
            GameObject value = null;
            // Returns null for an unknown id.
            gameObjects.TryGetValue(objectId, out value);
            return value;
        }
        /// <summary>
        /// enumerate all gameObjects currently registered.
        /// </summary>
		public Dictionary<int, GameObject>.ValueCollection AllObjects
        {
			get { return gameObjects.Values; }
        }
    
		/// <summary>
		/// list of all gameObjects that were not present in the last
		/// update cycle. Empty before doing the first update.
		/// 
		/// only populated when playing online
		/// </summary>
		public List<GameObject> NewGameObjects
		{
			get { return newGameObjects; }
		}
		/// <summary>
		/// list of all gameObjects that were present in the last
		/// update cycle, but are now gone. Empty before doing the first update.
		/// 
		/// only populated when playing online
		/// </summary>
		public List<int> RemovedGameObjects
		{
			get { return removedGameObjects; }
		}


        public void HandleMessage(GameActions.ClientToServer.Message message)
        {
            // The sender is found by the message's PlayerId and cast to Player. An unknown id
            // gives a null sender to Handle.
            Player sender = (Player)GetObject(message.PlayerId);

            message.Handle(this, sender);
        }
		#endregion
  
		#region Game Objects

		public GameObjectList<Station> Stations
		{
			get { return stations; }
		}

		public NetworkedJobManager NetworkedJobManager
		{
			// The NetworkVar fields in this region are returned through their implicit conversion
			// to the wrapped value.
			get { return networkedJobManager; }
		}

		public Elevator Elevator
		{
			get { return elevator; }
		}

		public Time Time
		{
			get { return time; }
		}

		public NetworkList<int> KitchenStations
		{
			get { return this.kitchenStations; }
		}

		public DailyEventManager DailyEvents
		{
			get { return dailyEvents; }
		}

		public AudienceCountCalculator AudienceCalculator
		{
			get { return audienceCalculator; }
		}

		public bool FinancialCrisisTriggered
		{
			get { return financialCrisisTriggered; }
			set { financialCrisisTriggered.Set(value); }
		}

		public NewsSnippetPool NewsSnippetPool
		{
			get { return newsSnippetPool; }
		}

		public TechData TechData
		{
			get { return this.techData; }
			private set { this.techData = value; }
		}

		public GlobalDayStats StatsOfToday
		{
            get { return statsOfToday; }
        }

        public GlobalDayStats StatsOfYesterday
        {
            get { return statsOfYesterday; }
        }

        public WorkerPool WorkerPool
        {
            get { return workerPool; }
			set { workerPool.Set(value); }
        }

		public MediaControllershipManager MediaManager
		{
			get { return awardManager; }
		}

		public AuctionManager AuctionManager
		{
			get { return auctionManager; }
		}

		public AdvertisementManager AdvertisementManager
		{
			get { return advertisementManager; }
		}

		public Station HumanPlayerStation
		{
			// Always the first station in the list.
			get { return Stations[0]; }
		}

		public GameObjectList<AdvertisingCompany> AdvertisingCompanies
		{
			get { return this.advertisingCompanies; }
		}

		public GameObjectList<Concept> ConceptTemplates
		{
			get
			{
				return this.conceptTemplates;
			}
		}

		#endregion

		#region Player

        /// <summary>
        /// access the function of the local player.
        /// will not work before player is set.
        /// </summary>
		public Player GetLocalPlayer()
		{
			// Looks for the player whose ClientID equals the application's client id. Returns null
			// until that player exists.
			Player localPlayer = GetPlayer(App.clientId);
			return localPlayer;
		}

        public Player GetPlayer(ulong clientId)
        {
            // A linear scan over all stations' players that returns the first match by ClientID,
            // or null.
            foreach (Station s in Stations)
            {
                foreach (Player p in s.Players)
                {
                    if (p.ClientID == clientId)
                    {
                        return p;
                    }
                }
            }
            return null;
        }

        public Player GetPlayer(int playerId)
        {
            // A linear scan over all stations' players that returns the first match by ObjectId,
            // or null.
            foreach (Station s in Stations)
            {
                foreach (Player p in s.Players)
                {
                    if (p.ObjectId == playerId)
                    {
                        return p;
                    }
                }
            }
            return null;
        }
		
		#endregion
        
        public bool IsSinglePlayerGame
        {
            get { return !GameSettings.Instance.IsMultiplayer; }
        }
	}
}
