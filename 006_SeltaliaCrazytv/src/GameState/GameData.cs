/*
 * Holds the game-wide constants and data tables in one static instance, which CreateInstance
 * builds and Instance returns. On the full path, the constructor reads named values from the
 * constants table and creates the data objects. Init then writes GameSettings values into the
 * TechData modifiers and derives the slot count, the genre data and two day-time calculators from
 * them. Init relies on Game.Instance already holding its TechData. The simple path builds only a
 * zero GenreData, and the awards show times are recomputed from the modifiers on every read.
 */
using Seltalia.Serialization;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.IO;
using Seltalia.Util.LogSystem;
using Seltalia.Crazytv.GameState.GameEvents;

namespace Seltalia.Crazytv.GameState
{
    [Network(isNetworked = false)]
    public class GameData
    {
        /// <summary>
        /// Name of the CSV table that both constructors load through GameSettings.LoadDataTable.
        /// </summary>
        private const string FILENAME_OF_CONSTANTS_TABLE = "game_constants.csv";

        /// <summary>
        /// Key passed together with a row id for every lookup the full constructor makes in the
        /// constants table.
        /// </summary>
        private const string STRING_ID_VALUE = "Value";
        private const string STRING_ID_BASE_AVATAR_FOOT_SPEED = "Base Avatar Foot Speed";
        private const string STRING_ID_NEWS_FILMLET = "News Filmlet";
        private const string STRING_ID_AWARDS_SHOW_FILMLET_SERIES = "Awards_show_filmlet_series";
        private const string STRING_ID_AWARDS_SHOW_FILMLET_SHOW = "Awards_show_filmlet_show";
        private const string STRING_ID_AWARDS_SHOW_FILMLET_MOVIE = "Awards_show_filmlet_movie";

        /// <summary>
        /// Backing field for Instance; it stays null until CreateInstance runs and is replaced on
        /// every later call.
        /// </summary>
        private static GameData instance;
        
		public readonly int DayFadeoutMinutes;
        public readonly string NewsFilmletMeta;
        public readonly string AwardsShowFilmletSeries;
        public readonly string AwardsShowFilmletShow;
        public readonly string AwardsShowFilmletMovie;
        public readonly int SeriesMaxepisodesMin;
        public readonly int SeriesMaxepisodesMax;

        public static GameData Instance
        {
            get
            {
                return instance;
            }
        }

        public static void CreateInstance()
        {
            CreateInstance(false); // full
        }
        /// <summary>
        /// With simpleVersion the instance gets only a zero GenreData and Init is not called, so
        /// TechData, the calculators, MinutesPerSlot and the other tables stay null or 0.
        /// </summary>
        public static void CreateInstance(bool simpleVersion)
        {
            if (simpleVersion)
            {
                instance = new GameData(true); // simple
            }
            else
            {
                instance = new GameData();
                // Init must follow the constructor, and it reads Game.Instance.TechData, so the
                // Game instance has to exist before this call.
                instance.Init();
            }

            // The audience factors are set up only when both the client application and its main
            // form exist; otherwise InitFactors is skipped.
            if (ClientMain.App != null && ClientMain.MainForm != null)
            {
                AudienceCountCalculator.InitFactors();
            }
        }

        public TimeData AwardsShowStart
        {
            get
            {
                // Adds the awards show start minute to start_hour; the TimeData constructor
                // carries minutes over 59 into hours, so start_hour 17 with 75 minutes yields
                // 18:15.
                return (new TimeData(TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.start_hour), 0))
                        + (new TimeData(0, TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.awards_show_start_minute)));
            }
        }

        public TimeData AwardsShowEnd
        {
            get
            {
                // Same sum with the end minute, e.g. start_hour 17 and 130 minutes give 19:10.
                return (new TimeData(TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.start_hour), 0))
                                + (new TimeData(0, TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.awards_show_end_minute)));
            }
        }

        public GenreData GenreData                { get; private set; }
        public TimebasedConsumationData TimeConsumeData { get; private set; }
        public ProductionAttributesData ProductionAttributes { get; private set; }
        public TopLevelCategoryData TelecastTypeData { get;  private set; }
        public RoomData RoomData { get; private set; }
        public StressMoodData StressMoodData { get; private set; }
        public TechData TechData { get; private set; }
        public AudienceData AudienceData { get; private set; }
        public StationsData StationsData { get; private set; }
        public StationCountData StationCountData { get; private set; }
        public PriceData PriceData { get; private set; }
        public AttributeData AttributeData { get; private set; }
        public AdvertisementData AdvertisementData { get; private set; }
        public StatsData StatsData { get; private set; }

        public DayTimeCalculator WorkDayCalculator { get; private set; }
        public DayTimeCalculator OnAirDayCalculator { get; private set; }
        public AIData AIData { get; private set; }
        public AuctionData AuctionData { get; private set; }
        public int MinutesPerSlot { get; private set; }
        public int SignificantDigits { get; private set; }

		/// <summary>
		/// Loads the constants table without reading from it and sets GenreData with all three
		/// interest values zero; every other property and readonly field keeps its default.
		/// </summary>
		private GameData(bool hack)
		{
			Seltalia.Util.IO.Table table = GameSettings.Instance.LoadDataTable(FILENAME_OF_CONSTANTS_TABLE);

			GenreData = new GenreData(0, 0, 0);
		}

        /// <summary>
        /// Reads the string and episode-range constants and creates the data objects that need no
        /// TechData; TechData, GenreData, MinutesPerSlot, SignificantDigits and both calculators
        /// are set only by Init.
        /// </summary>
        private GameData()
        {
            GameSettings gameSettings = GameSettings.Instance;

            Table basicConstantsTable = GameSettings.Instance.LoadDataTable(FILENAME_OF_CONSTANTS_TABLE);

            NewsFilmletMeta = basicConstantsTable.GetString(STRING_ID_VALUE, STRING_ID_NEWS_FILMLET);
            AwardsShowFilmletSeries = basicConstantsTable.GetString(STRING_ID_VALUE, STRING_ID_AWARDS_SHOW_FILMLET_SERIES);
            AwardsShowFilmletShow = basicConstantsTable.GetString(STRING_ID_VALUE, STRING_ID_AWARDS_SHOW_FILMLET_SHOW);
            AwardsShowFilmletMovie = basicConstantsTable.GetString(STRING_ID_VALUE, STRING_ID_AWARDS_SHOW_FILMLET_MOVIE);

            SeriesMaxepisodesMin = basicConstantsTable.GetInt(STRING_ID_VALUE, "series_maxepisodes_min");
            SeriesMaxepisodesMax = basicConstantsTable.GetInt(STRING_ID_VALUE, "series_maxepisodes_max");

            TimeConsumeData = new TimebasedConsumationData();
            ProductionAttributes = new ProductionAttributesData();
            TelecastTypeData = new TopLevelCategoryData();
            RoomData = new RoomData();
            StressMoodData = new StressMoodData();
            AudienceData = new AudienceData();
            StationsData = new StationsData(false);
            StationCountData = new StationCountData();
            PriceData = new PriceData();
            AttributeData = new AttributeData();
            AdvertisementData = new AdvertisementData();
            StatsData = new StatsData();
            AIData = new AIData();
            AuctionData = new AuctionData();
        }

        public void Init()
        {
            GameSettings gameSettings = GameSettings.Instance;

            // Takes TechData from Game.Instance, which must already exist; each modifier set below
            // is derived from GameSettings.
            TechData = Game.Instance.TechData;
            // The work day starts one hour before air time and ends at air start plus duration,
            // e.g. OnAirHour 18 and OnAirDuration 6 give start_hour 17 and end_hour 24.
            TechData.SetModifier(TechData.Modifier.start_hour, gameSettings.OnAirHour - 1);
            TechData.SetModifier(TechData.Modifier.on_air_start, gameSettings.OnAirHour);
            TechData.SetModifier(TechData.Modifier.end_hour, gameSettings.OnAirHour + gameSettings.OnAirDuration);
            // Flags are stored as modifiers, with 1 for true and 0 for false.
            TechData.SetModifier(TechData.Modifier.daily_events_enabled, gameSettings.DailyEventsEnabled ? 1 : 0);
            TechData.SetModifier(TechData.Modifier.sabotage_allowed,        gameSettings.IsSabotageAllowed ? 1 : 0);
            // Slots per day is the on-air span in minutes divided by the slot length, which must
            // not be zero: end_hour 24, on_air_start 18 and 30-minute slots give 6 * 60 / 30 = 12.
            // It reads the end_hour and on_air_start set just above, so it must stay after them.
            TechData.SetModifier(TechData.Modifier.program_slots_per_day, (TechData.getModifierDefaultValue(TechData.Modifier.end_hour) - TechData.getModifierDefaultValue(TechData.Modifier.on_air_start)) * 60
                / TechData.getModifierDefaultValue(TechData.Modifier.minutes_per_slot));
            // MinutesPerSlot and SignificantDigits are rounded snapshots taken here; this class
            // does not update them if the modifiers change later.
            MinutesPerSlot = TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.minutes_per_slot);
            SignificantDigits = TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.significant_digits);

            GenreData = new GenreData(TechData.getModifierDefaultValue(TechData.Modifier.mass_market_interest),
                                      TechData.getModifierDefaultValue(TechData.Modifier.max_news_interest),
                                      TechData.getModifierDefaultValue(TechData.Modifier.min_news_interest));

            // The work-day calculator spans start_hour to end_hour and the on-air calculator spans
            // on_air_start to end_hour, both on full hours; the two differ only in the third
            // constructor flag.
            WorkDayCalculator = new DayTimeCalculator(new TimeData(TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.start_hour), 0), new TimeData(TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour), 0), false, true);
            OnAirDayCalculator = new DayTimeCalculator(new TimeData(TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), 0), new TimeData(TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour), 0), true, true);
        }
    }
}
