using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Seltalia.Crazytv.GameState.Campaign;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.MudTV.AseParser;
using Seltalia.Util.IO;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Settings of one game: mission, difficulty, lobby slots, stations, players and the goal. The
    /// current settings are a static instance that the data classes read their tables through.
    /// </summary>
    [Serializable]
    public class GameSettings
    {
        #region Constants

        /// <summary>
        /// Data tables, relative to the working directory, which MainApplication sets to the
        /// game's "data" folder.
        /// </summary>
        public const string TABLE_PATH = "tables";
        public const string DEFAULT_MISSION = "default";
        private const string MISSION_PREFIX = "mission_";
        private const string TUTORIAL_PREFIX = "tutorial_";
        public const int SLOT_COUNT = 8;
        private const int MISSION_STATION_COUNT = 4;
        private static readonly int[] START_MONEY = { 250000, 500000, 1000000 };
        private static readonly int[] FLOOR_SIDE_LENGTH = { 16, 20, 24 };
        private static readonly string[] CAMPAIGN_AI_NAMES = { "Fat", "Ted", "Brad", "Fred", "Kat", "Ned" };

        /// <summary>
        /// Localization ids of the win conditions offered in the lobby, in check box order. Each
        /// text takes the amount as {0}.
        /// </summary>
        public static readonly string[] WinConditionIds =
        {
            "win_condition_money", "win_condition_watcher_count", "win_condition_watcher_share", "win_condition_endless",
            "win_condition_money_days", "win_condition_awards", "win_condition_intellectuals", "win_condition_image"
        };

        #endregion

        #region Nested types

        public enum DifficultyEnum
        {
            Easy,
            Medium,
            Hard
        }

        public enum PlayerSlotType
        {
            none,
            open,
            closed,
            human,
            ki_easy,
            ki_normal,
            ki_hard
        }

        /// <summary>
        /// One seat of the lobby.
        /// </summary>
        [Serializable]
        public struct PlayerSlot
        {
            public PlayerSlotType PlayerSlotType;
            public string PlayerName;
            public ulong UniquePlayerID;
            public bool Ready;
            public bool passwordCorrect;
            public bool PublicStation;
            public int StationIndex;
            public string StationLogo;
            public string StationNameId;

            public void Empty()
            {
                PlayerSlotType = PlayerSlotType.none;
                PlayerName = string.Empty;
                UniquePlayerID = 0;
                Ready = false;
                passwordCorrect = false;
                StationIndex = -1;
                SetLogoToEmpty();
            }

            public void OpenSlot()
            {
                PlayerSlotType = PlayerSlotType.open;
                PlayerName = string.Empty;
                UniquePlayerID = 0;
                Ready = false;
            }

            public void CloseSlot()
            {
                PlayerSlotType = PlayerSlotType.closed;
                PlayerName = string.Empty;
                UniquePlayerID = 0;
                Ready = false;
            }

            public void SetLogoToEmpty()
            {
                StationLogo = string.Empty;
                StationNameId = string.Empty;
            }

            public bool LogoIsEmpty()
            {
                return string.IsNullOrEmpty(StationLogo) || StationLogo == "Blank_Icon";
            }
        }

        [Serializable]
        public class StationSettings
        {
            public byte FloorLevel;
            public string Material;
            public bool IsPublicStation;
            public string NameId;
            public int StationIndex;
        }

        /// <summary>
        /// A player of the game: a human, or an AI opponent in KiPlayers. Player is the game
        /// object the server creates for it and is not saved or sent.
        /// </summary>
        [Serializable]
        public class PlayerSetting
        {
            public ulong uniquePlayerID;
            public string Name = string.Empty;
            public byte Floor;
            public DifficultyEnum Difficulty;
            public Person.PersonInfo Avatar;
            [NonSerialized]
            public Player Player;

            /// <summary>
            /// Loads the avatar from "&lt;name&gt;.person" in the user's content/persons folder,
            /// else in shared/persons. A missing file leaves the avatar as it is.
            /// </summary>
            public void SetAvatar(string fileName)
            {
                string file = fileName + ".person";
                if (ClientMain.AppData != null && File.Exists(Path.Combine(Path.Combine(ClientMain.AppData.FullApplicationPath, "content"), Path.Combine("persons", file))))
                {
                    file = Path.Combine(Path.Combine(ClientMain.AppData.FullApplicationPath, "content"), Path.Combine("persons", file));
                }
                else
                {
                    file = Path.Combine(GameLoader.PERSON_FILE_PATH, file);
                }
                if (!File.Exists(file))
                {
                    Logging.Warn("Avatar file {0} not found", file);
                    return;
                }
                Avatar = Person.loadPersonInfo(file);
            }
        }

        /// <summary>
        /// Slider range of a lobby value.
        /// </summary>
        [Serializable]
        public class ConfigIntervall
        {
            public int Start;
            public int Increment;
            protected int min;
            protected int max;

            public ConfigIntervall(int min, int max, int increment, int start)
            {
                this.min = min;
                this.max = max;
                Increment = increment;
                Start = start;
            }

            public virtual int Min { get { return min; } }
            public virtual int Max { get { return max; } }
        }

        /// <summary>
        /// The watcher count goal ranges from 10% to all of the viewers set in the lobby.
        /// </summary>
        [Serializable]
        public class ConfigIntervallWatcherCount : ConfigIntervall
        {
            private readonly GameSettings settings;

            public ConfigIntervallWatcherCount(GameSettings settings, int increment)
                : base(0, 0, increment, 0)
            {
                this.settings = settings;
                Start = Min + (Max - Min) / 2;
            }

            private int Total
            {
                get
                {
                    int total = 0;
                    foreach (int count in settings.ViewerCount.Values)
                        total += count;
                    return total;
                }
            }

            public override int Min { get { return Total / 10; } }
            public override int Max { get { return Total; } }
        }

        [Serializable]
        public class Goal
        {
            public enum Type
            {
                Money,
                WatcherCount,
                WatcherShare,
                Awards,
                Intellectuals,
                Image,
                Revenue,
                Endless
            }

            public Type GoalType;
            /// <summary>
            /// True: the first station to reach Value wins. False: Value is the day on which the
            /// best station wins.
            /// </summary>
            public bool FirstWins;
            public int Value;

            public Goal(Type type, bool firstWins, int value)
            {
                GoalType = type;
                FirstWins = firstWins;
                Value = value;
            }

            /// <summary>
            /// The win rule as a condition script for the mission listener.
            /// </summary>
            public string GetCondition()
            {
                if (GoalType == Type.Endless)
                    return "rise(money " + int.MaxValue + ")";
                if (!FirstWins)
                    return "time(" + (Value + 1) + ")";
                switch (GoalType)
                {
                    case Type.WatcherCount:
                        return "dayrise(attendance " + Value + ")";
                    case Type.WatcherShare:
                        return "dayrise(attendance " + Value + "%)";
                    case Type.Image:
                        return "rise(image " + Value + ")";
                    default:
                        return "rise(money " + Value + ")";
                }
            }

            /// <summary>
            /// Reads a goal back from a mission's win condition. Anything but a rise of money,
            /// attendance or image is taken as endless.
            /// </summary>
            public static Goal SetCondition(Condition condition)
            {
                Condition_Rise_Fall rise = condition as Condition_Rise_Fall;
                if (rise == null || rise.Change == null)
                    return new Goal(Type.Endless, true, 0);
                if (rise.Change is Param_MoneyChange)
                    return new Goal(Type.Money, true, rise.Change.Value);
                if (rise.Change is Param_AttendanceChange)
                    return new Goal(Type.WatcherCount, true, rise.Change.Value);
                if (rise.Change is Param_ImageChange)
                    return new Goal(Type.Image, true, rise.Change.Value);
                return new Goal(Type.Endless, true, 0);
            }

            /// <summary>
            /// The station that leads in the goal's measure today.
            /// </summary>
            public Station GetWinner()
            {
                Station winner = null;
                long best = long.MinValue;
                int day = Game.Instance.Time.WorkDay;
                foreach (Station station in Game.Instance.Stations)
                {
                    long value = 0;
                    switch (GoalType)
                    {
                        case Type.Money:
                        case Type.Revenue:
                            value = station.Money;
                            break;
                        case Type.WatcherCount:
                            value = station.Stats.DayWatchAmount.ContainsKey(day) ? station.Stats.DayWatchAmount[day] : 0;
                            break;
                        case Type.WatcherShare:
                        case Type.Endless:
                            value = station.Stats.MarketShare.ContainsKey(day) ? (long)(station.Stats.MarketShare[day] * 10000) : 0;
                            break;
                        case Type.Awards:
                            value = station.Stats.SammyCountTotal;
                            break;
                        case Type.Intellectuals:
                            foreach (Channel channel in station.Channels)
                                value += station.Stats.WatchStats[channel].MaxIntellectuals;
                            break;
                        case Type.Image:
                            value = station.Stats.GetAverageImage(day);
                            break;
                    }
                    if (value > best)
                    {
                        best = value;
                        winner = station;
                    }
                }
                return winner;
            }
        }

        #endregion

        #region Fields

        private static GameSettings instance;

        public string Mission;
        public DifficultyEnum Difficulty;
        public bool IsMultiplayer;
        public string ServerName = string.Empty;
        public bool PasswordProtected;
        public string Password = string.Empty;
        public bool IsSabotageAllowed = true;
        public bool DailyEventsEnabled = true;
        public bool UseCustomContent;
        public int OnAirHour = 14;
        public int OnAirDuration = 8;
        public byte StartMoneyAmount = 1;
        public byte StartArchiveFilled = 1;
        public byte FloorSize = 1;
        public float PreSchedulePercentage = 0.5f;
        public byte WinConditionNr;
        public int WinConditionSliderValue;

        public PlayerSlot[] PlayerSlots = new PlayerSlot[SLOT_COUNT];
        public List<PlayerSetting> Players = new List<PlayerSetting>();
        public List<PlayerSetting> KiPlayers = new List<PlayerSetting>();
        public List<StationSettings> Stations = new List<StationSettings>();
        public Dictionary<AudienceCategory, int> ViewerCount = new Dictionary<AudienceCategory, int>();
        public Dictionary<AudienceCategory, ConfigIntervall> ViewerConfigInterval = new Dictionary<AudienceCategory, ConfigIntervall>();
        public ConfigIntervall[] WinConditionConfigInterval;
        public Goal GoalOfGame;

        #endregion

        #region Properties

        public static GameSettings Instance
        {
            get { return instance; }
        }

        public bool IsMission
        {
            get { return Mission != null && Mission.StartsWith(MISSION_PREFIX); }
        }

        public bool IsTutorial
        {
            get { return Mission != null && Mission.StartsWith(TUTORIAL_PREFIX); }
        }

        public bool IsCustomGame
        {
            get { return !IsMission && !IsTutorial && !IsMultiplayer; }
        }

        /// <summary>
        /// Custom single and multiplayer games fill free stations with custom AIs.
        /// </summary>
        public bool IsCustomAI
        {
            get { return !IsMission && !IsTutorial; }
        }

        public bool IsCampaignAI
        {
            get { return IsMission; }
        }

        public int StartMoney
        {
            get { return START_MONEY[Math.Min(StartMoneyAmount, (byte)(START_MONEY.Length - 1))]; }
        }

        public int FloorSideLength
        {
            get { return FLOOR_SIDE_LENGTH[Math.Min(FloorSize, (byte)(FLOOR_SIDE_LENGTH.Length - 1))]; }
        }

        #endregion

        #region (De)Constructors

        /// <summary>
        /// New settings for a mission ("mission_N", "tutorial_N") or a custom game ("default"); they
        /// become the current instance. Missions and tutorials get their stations and players
        /// here, custom games from the lobby slots through
        /// PopulateStationsAndPlayersFromPlayerSlotsAndDefineGoal.
        /// </summary>
        public GameSettings(string mission, DifficultyEnum difficulty)
        {
            Mission = mission;
            Difficulty = difficulty;
            instance = this;

            foreach (AudienceCategory category in Enum.GetValues(typeof(AudienceCategory)))
            {
                bool real = category != AudienceCategory.MassMarket;
                ViewerConfigInterval[category] = real ? new ConfigIntervall(10000, 200000, 5000, 50000) : new ConfigIntervall(0, 0, 1, 0);
                ViewerCount[category] = ViewerConfigInterval[category].Start;
            }
            WinConditionConfigInterval = new ConfigIntervall[]
            {
                new ConfigIntervall(1000000, 10000000, 100000, 2000000),
                new ConfigIntervallWatcherCount(this, 5000),
                new ConfigIntervall(5, 60, 1, 20),
                new ConfigIntervall(0, 0, 1, 0),
                new ConfigIntervall(5, 60, 1, 20),
                new ConfigIntervall(5, 60, 1, 20),
                new ConfigIntervall(5, 60, 1, 20),
                new ConfigIntervall(5, 60, 1, 20)
            };
            WinConditionSliderValue = WinConditionConfigInterval[0].Start;
            GoalOfGame = CreateGoal(WinConditionNr, WinConditionSliderValue);

            for (int i = 0; i < PlayerSlots.Length; i++)
            {
                PlayerSlots[i].Empty();
            }
            // The slots stay empty: the custom game fills slot 0, a multiplayer session each joining player's slot.
            PlayerSetting me = new PlayerSetting { Name = ClientMain.AppData != null ? ClientMain.AppData.Player_Name : "Player", Floor = 1 };
            if (ClientMain.AppData != null)
            {
                me.SetAvatar(ClientMain.AppData.Avatar_File_Name);
            }
            Players.Add(me);

            if (IsMission || IsTutorial)
            {
                int stationCount = IsTutorial ? 1 : (mission == MISSION_PREFIX + "7" ? CAMPAIGN_AI_NAMES.Length + 1 : MISSION_STATION_COUNT);
                for (int i = 0; i < stationCount; i++)
                {
                    Stations.Add(new StationSettings { FloorLevel = (byte)(i + 1), Material = i == 0 ? "matt_tv" : "station_logo_" + i, IsPublicStation = i != 0, StationIndex = i });
                    Stations[i].NameId = "station_name_" + Stations[i].Material;
                    if (i > 0)
                    {
                        PlayerSetting ai = new PlayerSetting { Name = CAMPAIGN_AI_NAMES[(i - 1) % CAMPAIGN_AI_NAMES.Length], Floor = (byte)(i + 1), Difficulty = difficulty };
                        Players.Add(ai);
                    }
                }
            }
            else
            {
                // The lobby's slot changes read station 0 before the slots make the stations.
                Stations.Add(new StationSettings { FloorLevel = 1, StationIndex = 0 });
            }
        }

        #endregion

        #region Instance, network

        public static void SetInstance(GameSettings settings)
        {
            instance = settings;
        }

        public byte[] toByteArray()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, this);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Settings received from the lobby; they do not replace the current instance.
        /// </summary>
        public static GameSettings fromByteArray(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return (GameSettings)new BinaryFormatter().Deserialize(stream);
            }
        }

        #endregion

        #region Lobby

        /// <summary>
        /// Index of the slot that the player with this id sits in, or -1.
        /// </summary>
        public int GetAssignedSlot(ulong uniquePlayerID)
        {
            for (int i = 0; i < PlayerSlots.Length; i++)
            {
                if (PlayerSlots[i].PlayerSlotType == PlayerSlotType.human && PlayerSlots[i].UniquePlayerID == uniquePlayerID)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// One station per human or AI slot, on floors 1, 2, ... in slot order. Humans become
        /// Players (keeping the avatar of the same id, or in single player of the same position),
        /// AI slots become KiPlayers. The goal comes from the chosen win condition.
        /// </summary>
        public void PopulateStationsAndPlayersFromPlayerSlotsAndDefineGoal()
        {
            List<PlayerSetting> oldPlayers = Players;
            Players = new List<PlayerSetting>();
            KiPlayers = new List<PlayerSetting>();
            Stations = new List<StationSettings>();
            byte floor = 1;
            for (int i = 0; i < PlayerSlots.Length; i++)
            {
                PlayerSlot slot = PlayerSlots[i];
                bool isKi = slot.PlayerSlotType == PlayerSlotType.ki_easy || slot.PlayerSlotType == PlayerSlotType.ki_normal || slot.PlayerSlotType == PlayerSlotType.ki_hard;
                if (slot.PlayerSlotType != PlayerSlotType.human && !isKi)
                    continue;

                Stations.Add(new StationSettings { FloorLevel = floor, Material = slot.StationLogo, IsPublicStation = slot.PublicStation, NameId = slot.StationNameId, StationIndex = slot.StationIndex });
                if (isKi)
                {
                    DifficultyEnum difficulty = slot.PlayerSlotType == PlayerSlotType.ki_easy ? DifficultyEnum.Easy : slot.PlayerSlotType == PlayerSlotType.ki_hard ? DifficultyEnum.Hard : DifficultyEnum.Medium;
                    KiPlayers.Add(new PlayerSetting { Name = slot.PlayerName, Floor = floor, Difficulty = difficulty });
                }
                else
                {
                    PlayerSetting player = oldPlayers.Find(p => p.uniquePlayerID == slot.UniquePlayerID);
                    if (player == null)
                        player = !IsMultiplayer && Players.Count < oldPlayers.Count ? oldPlayers[Players.Count] : new PlayerSetting();
                    player.uniquePlayerID = slot.UniquePlayerID;
                    player.Name = slot.PlayerName ?? string.Empty;
                    player.Floor = floor;
                    Players.Add(player);
                }
                floor++;
            }
            GoalOfGame = CreateGoal(WinConditionNr, WinConditionSliderValue);
        }

        private static Goal CreateGoal(int winConditionNr, int value)
        {
            switch (winConditionNr)
            {
                case 1: return new Goal(Goal.Type.WatcherCount, true, value);
                case 2: return new Goal(Goal.Type.WatcherShare, false, value);
                case 3: return new Goal(Goal.Type.Endless, true, 0);
                case 4: return new Goal(Goal.Type.Money, false, value);
                case 5: return new Goal(Goal.Type.Awards, false, value);
                case 6: return new Goal(Goal.Type.Intellectuals, false, value);
                case 7: return new Goal(Goal.Type.Image, false, value);
                default: return new Goal(Goal.Type.Money, true, value);
            }
        }

        public string GetWinConditionLocId()
        {
            return WinConditionIds[WinConditionNr];
        }

        /// <summary>
        /// "mission_3" gives "mission_4" and 4. False when the name has no number or the next
        /// mission has no data folder.
        /// </summary>
        public bool TryGetNextMissionName(out string nextMissionName, out int nextMissionNumber)
        {
            nextMissionName = string.Empty;
            nextMissionNumber = 0;
            int separator = Mission == null ? -1 : Mission.LastIndexOf('_');
            int number;
            if (separator < 0 || !int.TryParse(Mission.Substring(separator + 1), out number))
                return false;
            string name = Mission.Substring(0, separator + 1) + (number + 1);
            if (!Directory.Exists(Path.Combine(TABLE_PATH, name)))
                return false;
            nextMissionName = name;
            nextMissionNumber = number + 1;
            return true;
        }

        #endregion

        #region Data tables

        /// <summary>
        /// Loads a CSV data table (Table.LoadTable: ',' separated, '"' text, first row column
        /// names, first column row names) from data/tables/&lt;Mission&gt;/&lt;fileName&gt;, else
        /// from data/tables/default/&lt;fileName&gt;. Paths are relative to the working
        /// directory, which MainApplication sets to the "data" folder beside the exe. Null when
        /// neither file exists.
        /// </summary>
        public Table LoadDataTable(string fileName)
        {
            string filePath;
            return LoadDataTable(fileName, out filePath);
        }

        public Table LoadDataTable(string fileName, out string filePath)
        {
            filePath = FindTable(Mission, fileName) ?? FindTable(DEFAULT_MISSION, fileName);
            return filePath == null ? null : Table.LoadTable(filePath);
        }

        /// <summary>
        /// The table of a difficulty: data/tables/&lt;Mission or default&gt;/&lt;easy|medium|hard&gt;/&lt;fileName&gt;.
        /// </summary>
        public Table LoadDataTable(string fileName, DifficultyEnum difficulty)
        {
            string name = Path.Combine(difficulty.ToString().ToLowerInvariant(), fileName);
            string filePath = FindTable(Mission, name) ?? FindTable(DEFAULT_MISSION, name);
            return filePath == null ? null : Table.LoadTable(filePath);
        }

        /// <summary>
        /// The table of data/tables/default, whatever the mission.
        /// </summary>
        public Table LoadDefaultDataTable(string fileName)
        {
            string filePath = FindTable(DEFAULT_MISSION, fileName);
            return filePath == null ? null : Table.LoadTable(filePath);
        }

        /// <summary>
        /// The mission's table, then the default one: rows of the first override the second.
        /// </summary>
        public IEnumerable<Table> LoadDataTables(string fileName)
        {
            List<Table> tables = new List<Table>();
            string missionPath = FindTable(Mission, fileName);
            if (missionPath != null)
                tables.Add(Table.LoadTable(missionPath));
            string defaultPath = FindTable(DEFAULT_MISSION, fileName);
            if (defaultPath != null && defaultPath != missionPath)
                tables.Add(Table.LoadTable(defaultPath));
            return tables;
        }

        private static string FindTable(string mission, string fileName)
        {
            if (string.IsNullOrEmpty(mission))
                return null;
            string path = Path.Combine(Path.Combine(TABLE_PATH, mission), fileName);
            return File.Exists(path) ? path : null;
        }

        /// <summary>
        /// The cell of the first table that has the row; empty when none has it.
        /// </summary>
        public static string TableGetString(IEnumerable<Table> tables, string column, string row)
        {
            foreach (Table table in tables)
            {
                if (table.ContainsRow(row) && table.ContainsColumn(column))
                    return table.GetString(column, row);
            }
            return string.Empty;
        }

        /// <summary>
        /// The cell of the first table that has the row; throws when none has it or it is no number.
        /// </summary>
        public static float TableGetFloat(IEnumerable<Table> tables, string column, string row)
        {
            foreach (Table table in tables)
            {
                if (table.ContainsRow(row) && table.ContainsColumn(column))
                    return table.GetFloat(column, row);
            }
            throw new KeyNotFoundException(string.Format("No table has the cell {0}/{1}", column, row));
        }

        #endregion
    }
}
