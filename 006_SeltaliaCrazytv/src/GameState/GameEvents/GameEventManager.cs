/*
 * Routes fulfilled game-event conditions from the server to players and turns them into message
 * history on the client. A shared abstract base loads the default event table, and on SetMission
 * the mission table. Its nested server half owns the condition listeners, receives every game
 * event through CallGameEvent and sends small or big event messages to chosen players; the client
 * half builds localized history entries for those messages from the same tables. One static
 * instance of each half is kept, and the big-message history is static and shared. On the server,
 * CreateServerInstance or SetServerInstance must come before CallGameEvent, and SetMission must
 * run before mission conditions are checked.
 */
using System.Collections.Generic;

using Seltalia.Crazytv.MadGui;
using System;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util.Threading;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Util.IO;
namespace Seltalia.Crazytv.GameState.GameEvents
{
    [Serializable()]
    public abstract class GameEventManager
    {
        /// <summary>
        /// Column names in the event tables. The client looks up rows by the row name each message
        /// carries.
        /// </summary>
        internal const String CONDITION_COLUMN = "condition";
        internal const String HEADER_PARAM_COLUMN = "header_params";
        internal const String HEADER_ID_COLUMN = "header_id";
        internal const String TEXT_PARAM_COLUMN = "text_params";
        internal const String TEXT_ID_COLUMN = "text_id";
        internal const String ICON_1_COLUMN = "icon_1";
        internal const String ICON_2_COLUMN = "icon_2";
        internal const String ICON_3_COLUMN = "icon_3";
        internal const String SUMMARY_1_COLUMN = "summary_1_id";
        internal const String SUMMARY_2_COLUMN = "summary_2_id";
        internal const String SUMMARY_3_COLUMN = "summary_3_id";

        /// <summary>
        /// Process-wide singletons; ClearInstance resets only the one that matches the current
        /// thread role.
        /// </summary>
        static ServerEventManager serverInstance;
        static ClientEventManager clientInstance;

        protected Table defaultEventTable;
        protected Table currentMissionTable;

        public static ServerEventManager ServerInstance
        {
            get { return GameEventManager.serverInstance; }
        }
        /// <summary>
        /// Init must follow construction, because it builds the listeners from the table that the
        /// base constructor loaded.
        /// </summary>
        public static void CreateServerInstance()
        {
            serverInstance = new ServerEventManager();
            serverInstance.Init();
        }

        public static void SetServerInstance(ServerEventManager manager)
        {
            serverInstance = manager;
        }

        public static ClientEventManager ClientInstance
        {
            get { return GameEventManager.clientInstance; }
        }

        public static void CreateClientInstance()
        {
            clientInstance = new ClientEventManager();
        }

        /// <summary>
        /// Also empties the shared big-message history, so the client constructor can add its
        /// win-condition entry again for the next game.
        /// </summary>
        public static void ClearInstance()
        {
            if (ThreadManager.IsClient)
            {
                clientInstance = null;
            }
            else
            {
                serverInstance = null;
            }
            BigMessageHistory.Clear();
        }

        /// <summary>
        /// Both halves load game_events.csv here; the mission table stays null until SetMission.
        /// </summary>
        protected GameEventManager()
        {
            defaultEventTable = GameSettings.Instance.LoadDataTable("game_events.csv");
        }
        /// <summary>
        /// Loads the mission table and then calls InitMission. On the server that builds the
        /// mission listener; the client uses the empty base version.
        /// </summary>
        public void SetMission()
        {
            currentMissionTable = GameSettings.Instance.LoadDataTable("init_level_conditions.csv");
            InitMission();
        }

        /// <summary>
        /// Static and shared across instances and roles. The client appends entries, and
        /// LastBigMessage reads the newest one.
        /// </summary>
        protected static List<BigEventInfo> bigMessageHistory = new List<BigEventInfo>();
        public static List<BigEventInfo> BigMessageHistory
        {
            get { return GameEventManager.bigMessageHistory; }
            set { GameEventManager.bigMessageHistory = value; }
        }
        protected virtual void InitMission()
        {

        }
        /// <summary>
        /// Server half: owns the default, tech and mission listeners and turns their fulfilled rows
        /// into network messages.
        /// </summary>
        [Serializable()]
        public class ServerEventManager : GameEventManager
        {
            ConditionListener defaultEvents;
            MissionConditionManager missionEvents;
            TechConditionListener techListener;

            /// <summary>
            /// Kept out of both binary and network serialization; it only holds the station of the
            /// latest CallGameEvent.
            /// </summary>
            [NonSerialized]
            [Network(isNetworked = false)]
            Station lastSender;

            public Station LastSender { get { return lastSender; } }
            internal ServerEventManager()
            {

            }
            /// <summary>
            /// Connects the default-event listener to the condition column and initializes the tech
            /// listener. Mission events are added separately through SetMission.
            /// </summary>
            internal void Init()
            {

                defaultEvents = new ConditionListener(defaultEventTable, CONDITION_COLUMN);
                defaultEvents.ConditionFullfilled += new EventHandler<ConditionFullfilledEventArgs>(defaultEvents_ConditionFullfilled);

                techListener = new TechConditionListener();
                techListener.Init();
            }
            /// <summary>
            /// Every event goes to the default and tech listeners. In missions, an event whose
            /// activating station has no HumanPlayer stops here, so such stations never advance
            /// mission conditions. Otherwise the event also reaches the mission listener once
            /// SetMission has created it.
            /// </summary>
            public void CallGameEvent(ConditionArgs args)
            {
                lastSender = args.Activator;
                defaultEvents.CallEvent(args);
                techListener.CallEvent(args);

                if (GameSettings.Instance.IsMission)
                {
                    bool isNPCEvent = true;
                    foreach (Player player in args.Activator.Players)
                    {
                        if (player is HumanPlayer)
                        {
                            isNPCEvent = false;
                        }
                    }
                    if (isNPCEvent)
                    {
                        return;
                    }
                }

                if (missionEvents != null)
                {
                    missionEvents.CallEvent(args);
                }
            }
            /// <summary>
            /// Custom and multiplayer games add the configured goal as the WIN row. Story missions
            /// instead derive the goal from the first condition of the table's WIN collection.
            /// </summary>
            protected override void InitMission()
            {
                missionEvents = new MissionConditionManager(currentMissionTable);
                missionEvents.ConditionFullfilled += new EventHandler<ConditionFullfilledEventArgs>(missionEvents_ConditionFullfilled);
                
                if (GameSettings.Instance.IsCustomGame || GameSettings.Instance.IsMultiplayer)
                {
                    missionEvents.AddCondition(GameSettings.Instance.GoalOfGame.GetCondition(), MissionConditionManager.WIN);
                }
                else if (GameSettings.Instance.IsMission)
                {
                    GameSettings.Instance.GoalOfGame = GameSettings.Goal.SetCondition(missionEvents.GetCondition(MissionConditionManager.WIN));
                }
            }

            /// <summary>
            /// LOSE ends the game for the activator and then raises a game-over Condition_Quit
            /// through CallGameEvent, so quit-based rows such as the ENEMY_LOSE condition are
            /// checked before this LOSE message is sent. WIN, or row "Tutorial.10" of tutorial_1,
            /// ends the game as a win, and in multiplayer or custom-AI games every other station is
            /// also sent a LOSE big message. Whatever the row, its own big message then goes to the
            /// receivers chosen by its SendTo.
            /// </summary>
            void missionEvents_ConditionFullfilled(object sender, ConditionFullfilledEventArgs e)
            {
                if (e.RowID == MissionConditionManager.LOSE)
                {
                    Seltalia.Util.LogSystem.Logging.Info("You lost, due to {0}", e);
                    e.Activator.OnGameOver(false);
                    CallGameEvent(new ConditionArgs(e.Activator, new Condition_Quit(true)));
                }
                else if (e.RowID == MissionConditionManager.WIN || ((GameSettings.Instance.Mission == "tutorial_1") && (e.RowID == "Tutorial.10")))
                {
                    Seltalia.Util.LogSystem.Logging.Info("You won, due to {0}", e);
                    e.Activator.OnGameOver(true);
                    if (GameSettings.Instance.IsMultiplayer || GameSettings.Instance.IsCustomAI)
                    {
                        foreach (Station station in Game.Instance.Stations)
                        {
                            if (station != e.Activator)
                            {
                                BigEventMessage message = new BigEventMessage(MissionConditionManager.LOSE);
                                Game.Instance.SendMultipleAddressMessage(station, message);
                            }
                        }
                    }
                }

                BigEventMessage message2 = new BigEventMessage(e.RowID);
                Game.Instance.SendMultipleAddressMessage(GetReceivers(e), message2);
            }

            /// <summary>
            /// Rows from the default table become small messages stamped with the current game day
            /// and time.
            /// </summary>
            void defaultEvents_ConditionFullfilled(object sender, ConditionFullfilledEventArgs e)
            {
                SmallEventMessage message = new SmallEventMessage(e.RowID, e.Info, Game.Instance.Time.GetCurrentDayTimeData(), e.Activator);
                Game.Instance.SendMultipleAddressMessage(GetReceivers(e), message);
            }
            /// <summary>
            /// OnwStation sends to the activator's players only. EnemyStations sends to the players
            /// of every other station. Any other visibility sends to the players of all stations.
            /// </summary>
            System.Collections.ObjectModel.ReadOnlyCollection<Player> GetReceivers(ConditionFullfilledEventArgs e)
            {
                List<Player> receivers = new List<Player>();
                SendVisibility receiver = e.SendTo;
                if (receiver == SendVisibility.OnwStation)
                {
                    receivers.AddRange(e.Activator.Players);
                }
                else
                {
                    foreach (Station station in Game.Instance.Stations)
                    {
                        if (receiver != SendVisibility.EnemyStations || station != e.Activator)
                        {
                            receivers.AddRange(station.Players);
                        }
                    }
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<Player>(receivers);
            }
        }
        /// <summary>
        /// Client half: keeps the small-message history locally and builds big messages from the
        /// mission table.
        /// </summary>
        public class ClientEventManager : GameEventManager
        {
            /// <summary>
            /// Kept on the client only and not sent over the network.
            /// </summary>
            [Network(isNetworked = false)]
            protected readonly GameObjectList<SmallEventInfo> smallMessageHistory = GameObjectList<SmallEventInfo>.CreateNonNetworked();
            public GameObjectList<SmallEventInfo> SmallMessageHistory
            {
                get { return smallMessageHistory; }
            }
            /// <summary>
            /// Returns the newest entry of the shared big-message history and needs at least one
            /// entry to exist.
            /// </summary>
            public BigEventInfo LastBigMessage
            {
                get
                {
                    return GameEventManager.BigMessageHistory[GameEventManager.BigMessageHistory.Count - 1];
                }
            }
            /// <summary>
            /// Outside missions and tutorials, adds the custom win condition, formatted into its
            /// localized text, to an empty big-message history. The empty check keeps a second
            /// client instance from adding it twice while the shared history has not been cleared.
            /// </summary>
            public ClientEventManager()
            {
                if (!GameSettings.Instance.IsMission && !GameSettings.Instance.IsTutorial && GameEventManager.BigMessageHistory.Count == 0)
                {
                    String value = FormatValue(GameSettings.Instance.GoalOfGame.Value);

                    String text = String.Format(ClientMain.App.Loc[GameSettings.Instance.GetWinConditionLocId()], value);
                    GameEventManager.BigMessageHistory.Add(new BigEventInfo("winCondition", ClientMain.App.Loc["custom_wincondition_header"], text,
                     string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false));
                }
            }

            /// <summary>
            /// Money and watcher goals get their own number formatting only when FirstWins is set.
            /// All other goals print the plain integer.
            /// </summary>
            private string FormatValue(int value)
            {
                if (GameSettings.Instance.GoalOfGame.GoalType == GameSettings.Goal.Type.Money &&
                    GameSettings.Instance.GoalOfGame.FirstWins)
                {
                    return NumberUtils.FormatMoney(value);
                }
                if (GameSettings.Instance.GoalOfGame.GoalType == GameSettings.Goal.Type.WatcherCount &&
                    GameSettings.Instance.GoalOfGame.FirstWins)
                {
                    return NumberUtils.FormatSpectators(value);
                }
                return value.ToString();
            }

            /// <summary>
            /// Builds a small history entry from the default-table row named by the message. Header
            /// and text parameters are resolved from the message's ConditionFullfillInfo and
            /// activator station, then inserted into the localized header and text templates with
            /// String.Format.
            /// </summary>
            public void ShowSmallEventMessage(SmallEventMessage message)
            {
                string[] headerParams = message.Info.GetParameterStrings(defaultEventTable.GetString(HEADER_PARAM_COLUMN, message.MessageRowName), Game.Instance.GetObject(message.ActivatorID) as Station);
                String headerText = String.Format(ClientMain.AppData.Loc.Get(defaultEventTable.GetString(HEADER_ID_COLUMN, message.MessageRowName)), (object[])headerParams);
                string[] textParams = message.Info.GetParameterStrings(defaultEventTable.GetString(TEXT_PARAM_COLUMN, message.MessageRowName), Game.Instance.GetObject(message.ActivatorID) as Station);
                String infoText = String.Format(ClientMain.AppData.Loc.Get(defaultEventTable.GetString(TEXT_ID_COLUMN, message.MessageRowName)), (object[])textParams);
                Seltalia.Util.LogSystem.Logging.Info("Game Event {0}: {1} - {2}", message.MessageRowName, headerText, infoText);
                String imagePath = defaultEventTable.GetString(ICON_1_COLUMN, message.MessageRowName);
                // Rows without an icon fall back to the small blank icon.
                if (String.IsNullOrEmpty(imagePath)) { imagePath = Constants.GetSmallVersion("Blank_Icon"); }
                SmallEventInfo info = new SmallEventInfo(imagePath, headerText, infoText, message.Time, message.Info);
                smallMessageHistory.Add(info);
            }

            /// <summary>
            /// Adjusts the row before display, then adds a BigEventInfo built from the mission
            /// table to the shared history and refreshes the mission window if one is open.
            /// </summary>
            public void ShowBigEventMessage(string rowID)
            {
                // The client can receive a big message before SetMission has run, so the mission
                // table is loaded lazily here.
                if (currentMissionTable == null)
                {
                    SetMission();
                }

                // When the goal is not first-wins, GoalOfGame.GetWinner decides the winner. A WIN
                // row shown to a client whose local station is not that winner becomes LOSE.
                if (rowID == MissionConditionManager.WIN)
                {
                    if ((GameSettings.Instance.IsCustomGame || GameSettings.Instance.IsMultiplayer) &&
                      !GameSettings.Instance.GoalOfGame.FirstWins)
                    {
                        if (Game.Instance.GetLocalPlayer().Station != GameSettings.Instance.GoalOfGame.GetWinner())
                        {
                            rowID = MissionConditionManager.LOSE;
                        }
                    }
                }
                // ENEMY_LOSE is ignored in endless games. It goes on only while the local station
                // is still playing and every other station is game over; the first station that
                // breaks this returns without adding anything. Example: with A (local, playing)
                // and B (game over) there is no return, so input is blocked, the game-over popup
                // is shown, time is paused and the row becomes WIN_ENEMY_LOSE.
                if (rowID == MissionConditionManager.ENEMY_LOSE)
                {
                    if (GameSettings.Instance.GoalOfGame.GoalType == GameSettings.Goal.Type.Endless)
                    {
                        return;
                    }
                    Station myStation = Game.Instance.GetLocalPlayer().Station;
                    foreach (Station station in Game.Instance.Stations)
                    {
                        if ((station.IsGameOver && station == myStation) || (!station.IsGameOver && station != myStation))
                        {
                            return;
                        }
                    }
                    ClientMain.ModeGame.IgnoreInput = true;
                    ClientMain.ModeGame.ShowGameOverPopup(true);
                    Game.Instance.Time.IsPaused = true;
                    rowID = MissionConditionManager.WIN_ENEMY_LOSE;
                }
                // Winning a mission that has a successor stores the returned number as the
                // available mission count and saves the config. The next mission's name is not
                // used here.
                if (GameSettings.Instance.IsMission && rowID == MissionConditionManager.WIN && GameSettings.Instance.TryGetNextMissionName(out string s, out int i))
                {
                    ClientMain.AppData.AvailableMissions = i;
                    ClientMain.App.Config.Save();
                }

                // Each text and icon cell is localized with an empty-string fallback. The first
                // flag is true for WIN, WIN_ENEMY_LOSE and LOSE. The second is set when the row's
                // condition text, in lower case, contains next_button.
                BigEventInfo info = new BigEventInfo(rowID,
                    ClientMain.AppData.Loc.TryGet(currentMissionTable.GetString(HEADER_ID_COLUMN, rowID), string.Empty),
                    ClientMain.AppData.Loc.TryGet(currentMissionTable.GetString(TEXT_ID_COLUMN, rowID), string.Empty),

                    ClientMain.AppData.Loc.TryGet(currentMissionTable.GetString(SUMMARY_1_COLUMN, rowID), string.Empty),
                    ClientMain.AppData.Loc.TryGet(currentMissionTable.GetString(SUMMARY_2_COLUMN, rowID), string.Empty),
                    ClientMain.AppData.Loc.TryGet(currentMissionTable.GetString(SUMMARY_3_COLUMN, rowID), string.Empty),

                    ClientMain.AppData.Loc.TryGet(currentMissionTable.GetString(ICON_1_COLUMN, rowID), string.Empty),
                    ClientMain.AppData.Loc.TryGet(currentMissionTable.GetString(ICON_2_COLUMN, rowID), string.Empty),
                    ClientMain.AppData.Loc.TryGet(currentMissionTable.GetString(ICON_3_COLUMN, rowID), string.Empty),
                    rowID == MissionConditionManager.WIN || rowID == MissionConditionManager.WIN_ENEMY_LOSE || rowID == MissionConditionManager.LOSE,
                    currentMissionTable.GetString(CONDITION_COLUMN, rowID).ToLower().Contains("next_button"));
                BigMessageHistory.Add(info);

                if (ClientMain.ModeGame.MissionWindow != null)
                {
                    ClientMain.ModeGame.MissionWindow.SetContent();
                }
            }
        }
    }
}
