namespace Seltalia.Crazytv.GameState
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using Seltalia.Crazytv.GameSystem.Network;
	using Seltalia.Util;
	using Seltalia.Util.IO;

    [Network(isNetworked = false)]
    public class AIData
    {
		public const int MIN_SLOT_INTERVAL = 4;
		public const int FIRST_WAITING_TIME_BUSINESS = 10;
		public const float SAMMY_VIEWERS_TOLERANCE = .05f;
		public const int SIMULTANEOUS_AD_SIGNINGS = 1;
		public const float PENALTY_FACTOR = 1f;

		private const string FILE_NAME_COMMON = "ai_common.csv";
		private const string STRING_ID_VALUE = "value";
		private const string STRING_ID_LOOBY_TOUR_INTERVAL = "lobby_tour_interval";
		private const string STRING_ID_LOBBY_TOUR_TIME_OFFSET = "lobby_tour_time_offset";
		private const string STRING_ID_WAITING_TIME_MIN = "waiting_time_min";
		private const string STRING_ID_WAITING_TIME_MAX = "waiting_time_max";
		private int lobbyTourInterval;
		private int lobbyTourTimeOffset;
		private int waitingTimeMin;
		private int waitingTimeMax;

		private const string FILE_NAME_CAMPAIGN_PROGRESS = "ai_campaign_schedule.csv";
		private const string STRING_ID_EASY = "easy";
		private const string STRING_ID_MEDIUM = "medium";
		private const string STRING_ID_HARD = "hard";
		private const string STRING_ID_TARGET_AUD_WEIGHT_PERC = "target_aud_weight_perc";
		private const string STRING_ID_FUZZINESS_FACTOR = "fuzziness_factor";
		private const string STRING_ID_LAST_PHASE = "last_phase";
		private const string STRING_PATTERN_PHASE = "Phase_";
		private const string STRING_PATTERN_QUALITY_WEIGHT = "_quality_weight_";
		private const string STRING_PATTERN_TOPLEVEL_WEIGHT = "_weight_general";
		private const string STRING_PATTERN_TARGET_WEIGHT = "_target_weight_";
		private const string STRING_PATTERN_BIGGER_TRANSMITTER = "_bigger_transmitter";
		private IList<int> phases;
		private IDictionary<int, IDictionary<int, int>> qualityWeights;
		private IDictionary<TelecastType, IDictionary<int, int>> topLevelWeights;
		private IDictionary<AudienceCategory, IDictionary<int, int>> audienceWeights;
		private IDictionary<int, int> biggerTransmitterValues;

		private const string FILE_NAME_CAMPAIGN_CONSTANTS = "ai_campaign.csv";
		private const string STRING_ID_AD_OFFER_BUYING_COUNT = "ad_offer_buying_count";
		private const string STRING_ID_WORKER_BUYING_COUNT = "worker_buying_count";
		private const string STRING_ID_CONCEPT_BUYING_COUNT = "concept_buying_count";
		private const string STRING_ID_TELECAST_BUYING_COUNT = "telecast_buying_count";

		public float TargetAudWeightFactor
		{
			get;
			private set;
		}

		public float FuzzinessFactor
		{
			get;
			private set;
		}

		public int AdOfferBuyingCount
		{
			get;

			private set;
		}

		public int WorkerBuyingCount
		{
			get;

			private set;
		}

		public int ConceptBuyingCount
		{
			get;

			private set;
		}

		public int TelecastBuyingCount
		{
			get;

			private set;
		}

		private const string FILE_NAME_CUSTOM_PROGRESS = "ai_custom_progress.csv";
		private const string STRING_ID_OFFSET = "offset";
		private const string STRING_ID_START_LEVEL = "start_level";
		private const string STRING_ID_MAX_LEVEL = "max_level";
		private const string STRING_ID_LEVEL_PATTERN = "level_";
		private const string STRING_ID_SHOW_CONCEPTION = "show_conception";
		private const string STRING_ID_SERIES_CONCEPTION = "series_conception";
		private const string STRING_ID_MOVIE_CONCEPTION = "movie_conception";
		private const string STRING_ID_PRODUCTION = "production";
		private const string STRING_ID_POST_PRODUCTION = "post_production";
		private const string STRING_ID_NEWS_PRODUCTION = "news_production";
		private const string STRING_ID_NEWS_QUALITY = "news_quality";
		private const string STRING_ID_PRODUCTION_QUALITY = "production_quality";
		private const string STRING_ID_BIGGER_TRANSMITTER = "bigger_transmitter";
		private const string STRING_ID_VELOCITY = "velocity";
		private const string STRING_ID_FIRE_ALARM = "fire_alarm";
		private const string STRING_ID_HEAVY_METAL_RADIO = "heavy_metal_radio";
		private const string STRING_ID_JAMMING_TRANSMITTER = "jamming_transmitter";
		private IDictionary<GameSettings.DifficultyEnum, Table> customProgressTables;

		private const string FILE_NAME_CUSTOM_CONSTANTS = "ai_custom.csv";
		private const string STRING_ID_SLOTS_PER_SCHEDULING = "slots_per_scheduling";
		private const string STRING_ID_SCHEDULING_SLOT_OFFSET = "scheduling_slot_offset";
		private const string STRING_ID_SCHEDULING_TIME_OFFSET_MIN = "scheduling_time_offset_min";
		private const string STRING_ID_SCHEDULING_TIME_OFFSET_MAX = "scheduling_time_offset_max";
		private const string STRING_ID_AUDIENCE_CALC_FUZZINESS = "audience_calc_fuzziness";
		private const string STRING_ID_AD_SIGNINGS_PER_DAY = "ad_signings_per_day";
		private const string STRING_ID_AD_RATING_WEIGHT = "ad_rating_weight";
		private const string STRING_ID_AD_PROFIT_WEIGHT = "ad_profit_weight";
		private const string STRING_ID_AD_PENALTY_WEIGHT = "ad_penalty_weight";
		private const string STRING_ID_AD_SLOT_BUFFER_WEIGHT = "ad_slot_buffer_weight";
		private const string STRING_ID_AD_WEIGHT_FACTOR = "ad_weight_factor";
		private const string STRING_ID_CREDITS_PER_DAY = "credits_per_day";
		private const string STRING_ID_PRODUCING_PRICE_FACTOR = "producing_price_factor";
		private const string STRING_ID_MONEY_SPENDING_FACTOR = "money_spending_factor";
		private const string STRING_ID_BUY_PROBABILITY = "buy_probability";
		private const string STRING_ID_SELLING_QUALITY_TOLERANCE = "selling_quality_tolerance";
		private const string STRING_ID_BUYING_QUALITY_TOLERANCE = "buying_quality_tolerance";
		private const string STRING_ID_SABOTAGE_INTERVAL = "sabotage_interval";
		private const string STRING_ID_SABOTAGE_TIME_OFFSET = "sabotage_time_offset";
		private const string STRING_ID_HUMAN_PLAYER_SABOTAGE_WEIGHT = "human_player_sabotage_weight";
		private const string STRING_ID_JAMMING_DEFUSE_FACTOR_MIN = "jamming_defuse_factor_min";
		private const string STRING_ID_JAMMING_DEFUSE_FACTOR_MAX = "jamming_defuse_factor_max";
		private const string STRING_ID_SABOTEUR_WAITING_TIME = "saboteur_waiting_time";
		private const string STRING_PATTERN_HEAVY_METAL_EFFECT = "heavy_metal_effect_";
		private const string STRING_PATTERN_FIRE_ALARM_DURATION = "fire_alarm_duration_";

		public int AdSigningsPerDay
		{
			get;

			private set;
		}

		private int slotsPerScheduling;
		private int schedulingSlotOffset;
		private int schedulingTimeOffsetMin;
		private int schedulingTimeOffsetMax;
		private int saboteurWaitingTime;

		private IDictionary<GameSettings.DifficultyEnum, float> jammingDefuseFactorsMin;
		private IDictionary<GameSettings.DifficultyEnum, float> jammingDefuseFactorsMax;
		private IDictionary<GameSettings.DifficultyEnum, IDictionary<byte, float>> heavyMetalEffects;
		private IDictionary<GameSettings.DifficultyEnum, IDictionary<byte, int>> fireAlarmDurations;
		private IDictionary<GameSettings.DifficultyEnum, float> audienceCalcFuzziness;
		private IDictionary<GameSettings.DifficultyEnum, int> adWeightFactors;
		private IDictionary<GameSettings.DifficultyEnum, float> producingPriceFactors;
		private IDictionary<GameSettings.DifficultyEnum, float> moneySpendingFactors;
		private IDictionary<GameSettings.DifficultyEnum, int> sabotageIntervals;
		private IDictionary<GameSettings.DifficultyEnum, int> sabotageTimeOffsets;
		private IDictionary<GameSettings.DifficultyEnum, int> humanPlayerSabotageWeights;
		private IDictionary<GameSettings.DifficultyEnum, int> creditsPerDay;

		public int AdRatingWeight
		{
			get;
			private set;
		}

		public int AdProfitWeight
		{
			get;
			private set;
		}

		public int AdPenaltyWeight
		{
			get;
			private set;
		}

		public int AdSlotBufferWeight
		{
			get;
			private set;
		}

		public float BuyProbability
		{
			get;

			private set;
		}

		public int SellingQualityTolerance
		{
			get;

			private set;
		}

		public int BuyingQualityTolerance
		{
			get;

			private set;
		}

		/// <summary>
		/// Constructor which sets all values in according to the difficulty selected in the options menu
		/// </summary>
		public AIData()
		{
			// only load files if player is custom AI or campaign AI (saves time while starting a business round)
			if (!GameSettings.Instance.IsCustomAI && !GameSettings.Instance.IsCampaignAI)
			{
				return;
			}

			// The common values are loaded for both AI kinds. Only one of the two specific sets is
			// loaded, with custom taking precedence if both flags are set.
			this.InitCommonAIData();

			if (GameSettings.Instance.IsCustomAI)
			{
				this.InitCustomAIData();
			}
			else if (GameSettings.Instance.IsCampaignAI)
			{
				this.InitCampaignAIData();
			}
		}

		/// <summary>
		/// Load common AI data.
		/// </summary>
		private void InitCommonAIData()
		{
			Table commonConstantsTable = GameSettings.Instance.LoadDataTable(FILE_NAME_COMMON);
			if (commonConstantsTable == null)
			{
				return;
			}

			this.lobbyTourInterval = commonConstantsTable.GetInt(STRING_ID_VALUE, STRING_ID_LOOBY_TOUR_INTERVAL);
			this.lobbyTourTimeOffset = commonConstantsTable.GetInt(STRING_ID_VALUE, STRING_ID_LOBBY_TOUR_TIME_OFFSET);
			this.waitingTimeMin = commonConstantsTable.GetInt(STRING_ID_VALUE, STRING_ID_WAITING_TIME_MIN);
			this.waitingTimeMax = commonConstantsTable.GetInt(STRING_ID_VALUE, STRING_ID_WAITING_TIME_MAX);
		}

		/// <summary>
		/// Loads the necessary data files and stores the data.
		/// </summary>
		private void InitCampaignAIData()
		{
			Table constantsTable = GameSettings.Instance.LoadDataTable(FILE_NAME_CAMPAIGN_CONSTANTS);
			if (constantsTable != null)
			{
				this.AdOfferBuyingCount = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_AD_OFFER_BUYING_COUNT);
				this.WorkerBuyingCount = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_WORKER_BUYING_COUNT);
				this.ConceptBuyingCount = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_CONCEPT_BUYING_COUNT);
				this.TelecastBuyingCount = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_TELECAST_BUYING_COUNT);
			}

			// The collections are created before the progress file is read. If the file is missing
			// they stay empty and the getters return their defaults instead of failing.
			this.phases = new List<int>();
			this.qualityWeights = new SortedList<int, IDictionary<int, int>>();
			// Quality keys 1 to 6 must match the range read in the phase loop below and the keys
			// used by GetQualityWeight.
			for (int i = 1; i <= 6; i++)
			{
				this.qualityWeights.Add(i, new SortedList<int, int>());
			}

			this.audienceWeights = new SortedList<AudienceCategory, IDictionary<int, int>>();
			foreach (AudienceCategory ac in Enum.GetValues(typeof(AudienceCategory)))
			{
				// MassMarket is left out here and again when the rows are read, so it never gets a
				// weight.
				if (ac != AudienceCategory.MassMarket)
				{
					this.audienceWeights.Add(ac, new SortedList<int, int>());
				}
			}

			this.topLevelWeights = new SortedList<TelecastType, IDictionary<int, int>>();
			foreach (TelecastType tlc in Enum.GetValues(typeof(TelecastType)))
			{
				this.topLevelWeights.Add(tlc, new SortedList<int, int>());
			}

			this.biggerTransmitterValues = new SortedList<int, int>();

			Table constantsModeTable = GameSettings.Instance.LoadDataTable(FILE_NAME_CAMPAIGN_PROGRESS);
			if (constantsModeTable == null)
			{
				return;
			}

			// Medium is the fallback row for any difficulty not listed in the switch.
			string stringID = STRING_ID_MEDIUM;
			switch (GameSettings.Instance.Difficulty)
			{
				case GameSettings.DifficultyEnum.Easy:
					stringID = STRING_ID_EASY;
					break;

				case GameSettings.DifficultyEnum.Medium:
					stringID = STRING_ID_MEDIUM;
					break;

				case GameSettings.DifficultyEnum.Hard:
					stringID = STRING_ID_HARD;
					break;
			}

			// The factor is capped at 1, so a value above 1 in the file behaves like 1.
			this.TargetAudWeightFactor = Math.Min(constantsModeTable.GetFloat(stringID, STRING_ID_TARGET_AUD_WEIGHT_PERC), 1.0f);
			this.FuzzinessFactor = constantsModeTable.GetFloat(stringID, STRING_ID_FUZZINESS_FACTOR);

			// Forced to at least 1 so the loop always checks for the row of phase 1. Phase numbers
			// without a row are skipped, so gaps in the numbering are allowed.
			var lastPhase = Math.Max(constantsModeTable.GetInt(stringID, STRING_ID_LAST_PHASE), 1);
			for (int nr = 1; nr <= lastPhase; nr++)
			{
				if (constantsModeTable.ContainsRow(STRING_PATTERN_PHASE + nr.ToString()))
				{
					this.phases.Add(nr);
				}
			}

			for (int i = 0; i < this.phases.Count; i++)
			{
				string phaseString = this.phases[i].ToString();
				for (int j = 1; j <= 6; j++)
				{
					string idString = phaseString + STRING_PATTERN_QUALITY_WEIGHT + j.ToString();
					if (constantsModeTable.ContainsRow(idString))
					{
						int weight = constantsModeTable.GetInt(stringID, idString);
						// Each weight is keyed by its phase number, which the getters then match
						// through the ordered phase list.
						this.qualityWeights[j].Add(this.phases[i], weight);
					}
				}

				foreach (AudienceCategory ac in Enum.GetValues(typeof(AudienceCategory)))
				{
					if (ac != AudienceCategory.MassMarket)
					{
						var targetString = phaseString + STRING_PATTERN_TARGET_WEIGHT + ac.ToString().ToLower();
						if (constantsModeTable.ContainsRow(targetString))
						{
							var weight = constantsModeTable.GetInt(stringID, targetString);
							this.audienceWeights[ac].Add(this.phases[i], weight);
						}
					}
				}

				foreach (TelecastType tt in Enum.GetValues(typeof(TelecastType)))
				{
					string toplevelString = phaseString + "_" + tt.ToString().ToLower() + STRING_PATTERN_TOPLEVEL_WEIGHT;
					if (constantsModeTable.ContainsRow(toplevelString))
					{
						int weight = constantsModeTable.GetInt(stringID, toplevelString);
						this.topLevelWeights[tt].Add(this.phases[i], weight);
					}
				}

				string transmitterString = phaseString + STRING_PATTERN_BIGGER_TRANSMITTER;
				if (constantsModeTable.ContainsRow(transmitterString))
				{
					int level = constantsModeTable.GetInt(stringID, transmitterString);
					this.biggerTransmitterValues.Add(this.phases[i], level);
				}
			}
		}

		/// <summary>
		/// Loads the necessary data files and stores the data.
		/// </summary>
		private void InitCustomAIData()
		{
			// A table may be null for a difficulty whose file is missing. The progress getters
			// check for null and return 0 or an empty result instead.
			this.customProgressTables = new SortedList<GameSettings.DifficultyEnum, Table>();
			foreach (GameSettings.DifficultyEnum diff in Enum.GetValues(typeof(GameSettings.DifficultyEnum)))
			{
				this.customProgressTables.Add(diff, GameSettings.Instance.LoadDataTable(FILE_NAME_CUSTOM_PROGRESS, diff));
			}

			// Values shared by all difficulties come from the default table. The per-difficulty
			// values are read in the loop below.
			Table constantsTable = GameSettings.Instance.LoadDefaultDataTable(FILE_NAME_CUSTOM_CONSTANTS);
			if (constantsTable != null)
			{
				this.slotsPerScheduling = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_SLOTS_PER_SCHEDULING);
				this.schedulingSlotOffset = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_SCHEDULING_SLOT_OFFSET);
				this.schedulingTimeOffsetMin = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_SCHEDULING_TIME_OFFSET_MIN);
				this.schedulingTimeOffsetMax = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_SCHEDULING_TIME_OFFSET_MAX);
				this.saboteurWaitingTime = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_SABOTEUR_WAITING_TIME);
				// When the game goal is public, the custom AI signs no ads per day, whatever the
				// file says.
				AdSigningsPerDay = PlayPublic() ? 0 : constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_AD_SIGNINGS_PER_DAY);
				this.AdRatingWeight = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_AD_RATING_WEIGHT);
				this.AdProfitWeight = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_AD_PROFIT_WEIGHT);
				this.AdPenaltyWeight = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_AD_PENALTY_WEIGHT);
				this.AdSlotBufferWeight = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_AD_SLOT_BUFFER_WEIGHT);
				this.BuyProbability = constantsTable.GetFloat(STRING_ID_VALUE, STRING_ID_BUY_PROBABILITY);
				this.SellingQualityTolerance = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_SELLING_QUALITY_TOLERANCE);
				this.BuyingQualityTolerance = constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_BUYING_QUALITY_TOLERANCE);
			}

			this.audienceCalcFuzziness = new SortedList<GameSettings.DifficultyEnum, float>();
			this.adWeightFactors = new SortedList<GameSettings.DifficultyEnum, int>();
			this.producingPriceFactors = new SortedList<GameSettings.DifficultyEnum, float>();
			this.moneySpendingFactors = new SortedList<GameSettings.DifficultyEnum, float>();
			this.sabotageIntervals = new SortedList<GameSettings.DifficultyEnum, int>();
			this.sabotageTimeOffsets = new SortedList<GameSettings.DifficultyEnum, int>();
			this.humanPlayerSabotageWeights = new SortedList<GameSettings.DifficultyEnum, int>();
			this.jammingDefuseFactorsMin = new SortedList<GameSettings.DifficultyEnum, float>();
			this.jammingDefuseFactorsMax = new SortedList<GameSettings.DifficultyEnum, float>();
			this.heavyMetalEffects = new SortedList<GameSettings.DifficultyEnum, IDictionary<byte, float>>();
			this.fireAlarmDurations = new SortedList<GameSettings.DifficultyEnum, IDictionary<byte, int>>();
			this.creditsPerDay = new SortedList<GameSettings.DifficultyEnum, int>();
			// Every difficulty gets an entry even when its file is missing, with 0 as the value.
			// The per-difficulty getters can then index any difficulty without a missing-key
			// error.
			foreach (GameSettings.DifficultyEnum diff in Enum.GetValues(typeof(GameSettings.DifficultyEnum)))
			{
				constantsTable = GameSettings.Instance.LoadDataTable(FILE_NAME_CUSTOM_CONSTANTS, diff);
				this.audienceCalcFuzziness.Add(diff, (constantsTable == null) ? 0 : constantsTable.GetFloat(STRING_ID_VALUE, STRING_ID_AUDIENCE_CALC_FUZZINESS));
				this.adWeightFactors.Add(diff, (constantsTable == null) ? 0 : constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_AD_WEIGHT_FACTOR));
				this.producingPriceFactors.Add(diff, (constantsTable == null) ? 0 : constantsTable.GetFloat(STRING_ID_VALUE, STRING_ID_PRODUCING_PRICE_FACTOR));
				this.moneySpendingFactors.Add(diff, (constantsTable == null) ? 0 : constantsTable.GetFloat(STRING_ID_VALUE, STRING_ID_MONEY_SPENDING_FACTOR));
				this.sabotageIntervals.Add(diff, (constantsTable == null) ? 0 : constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_SABOTAGE_INTERVAL));
				this.sabotageTimeOffsets.Add(diff, (constantsTable == null) ? 0 : constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_SABOTAGE_TIME_OFFSET));
				this.humanPlayerSabotageWeights.Add(diff, (constantsTable == null) ? 0 : constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_HUMAN_PLAYER_SABOTAGE_WEIGHT));
				this.jammingDefuseFactorsMin.Add(diff, (constantsTable == null) ? 0 : constantsTable.GetFloat(STRING_ID_VALUE, STRING_ID_JAMMING_DEFUSE_FACTOR_MIN));
				this.jammingDefuseFactorsMax.Add(diff, (constantsTable == null) ? 0 : constantsTable.GetFloat(STRING_ID_VALUE, STRING_ID_JAMMING_DEFUSE_FACTOR_MAX));
				this.heavyMetalEffects.Add(diff, new SortedList<byte, float>());
				this.fireAlarmDurations.Add(diff, new SortedList<byte, int>());
				// Levels 1 to 3 are stored under byte keys, which the heavy metal and fire alarm
				// getters index with the level directly.
				for (int i = 1; i <= 3; i++)
				{
					this.heavyMetalEffects[diff].Add((byte)i, (constantsTable == null) ? 0f : constantsTable.GetFloat(STRING_ID_VALUE, STRING_PATTERN_HEAVY_METAL_EFFECT + i.ToString()));
				}

				for (int i = 1; i <= 3; i++)
				{
					this.fireAlarmDurations[diff].Add((byte)i, (constantsTable == null) ? 0 : constantsTable.GetInt(STRING_ID_VALUE, STRING_PATTERN_FIRE_ALARM_DURATION + i.ToString()));
				}

				this.creditsPerDay.Add(diff, (constantsTable == null) ? 0 : constantsTable.GetInt(STRING_ID_VALUE, STRING_ID_CREDITS_PER_DAY));
			}
		}

		/// <summary>
		/// Calculates a random interval between two lobby tours.
		/// </summary>
		/// <returns>The calculated interval.</returns>
		public int GetRandomLobbyTourInterval()
		{
			// The interval is drawn around the configured value, with the lower bound clamped at
			// 0. Example: an interval of 30 and an offset of 5 give a minimum of 25 and an upper
			// argument of 36. Every random range in this class adds 1 to its upper argument in the
			// same way.
			int min = Math.Max(0, this.lobbyTourInterval - this.lobbyTourTimeOffset);
			int max = this.lobbyTourInterval + this.lobbyTourTimeOffset + 1;

			return Seltalia.Util.Random.Next(min, max);
		}

		/// <summary>
		/// Calculates a random waiting time for reacting to a trigger.
		/// </summary>
		/// <param name="maxMinutes">Maximum value of the limit.</param>
		/// <returns>The calculated waiting time in milliseconds.</returns>
		public int GetRandomWaitingTime(int maxMinutes)
		{
			// The caller can shorten the maximum but never lengthen it. maxMinutes is expected to
			// be at least the configured minimum, or the range turns around. The drawn minutes are
			// then converted to milliseconds.
			var realMax = Math.Min(maxMinutes, waitingTimeMax);
			return Seltalia.Util.Random.Next(waitingTimeMin, realMax + 1) * Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.milliseconds_per_ingame_minute);
		}

		/// <summary>
		/// Getter for the phase of the ai behavior by day.
		/// </summary>
		/// <param name="day">The day for which the phase will be returned.</param>
		/// <returns>The integer id of the phase to which the parameter day belongs.</returns>
		public int GetPhase(int day)
		{
			int? phaseValue = null;
			// Phase numbers double as the first day of each phase and were added in ascending
			// order, so walking back from the end finds the latest phase that has already started.
			// Example: with phases 1, 5 and 12, day 7 gives 5 and day 12 gives 12.
			for (int i = this.phases.Count - 1; i >= 0; i--)
			{
				if (day >= this.phases[i])
				{
					phaseValue = this.phases[i];
					break;
				}
			}

			// Days before the first configured phase, or an empty phase list, fall back to phase
			// 1.
			if (!phaseValue.HasValue)
			{
				phaseValue = 1;
			}

			return phaseValue.Value;
		}

		/// <summary>
		/// Getter for the current weight of a toplevel if there any yet.
		/// </summary>
		/// <param name="tlc">The toplevelenum.</param>
		/// <param name="phase">The current phase.</param>
		/// <returns>The integer of the weight.</returns>
		public int GetTopLevelWeight(TelecastType tlc, int phase)
		{
			int? weightValue = null;
			// IndexOf returns -1 for a phase that is not in the list, which skips the loop and
			// yields the default weight of 1. Otherwise the loop walks back through earlier
			// phases, so a phase without its own row inherits the last weight configured before
			// it.
			for (int i = this.phases.IndexOf(phase); i >= 0; i--)
			{
				int value;
				if (this.topLevelWeights[tlc].TryGetValue(this.phases[i], out value))
				{
					weightValue = value;
					break;
				}
			}

			if (!weightValue.HasValue)
			{
				weightValue = 1;
			}

			return weightValue.Value;
		}

		/// <summary>
		/// Getter for the current weight of a target audience if there any yet.
		/// </summary>
		/// <param name="ac">The target audienceenum.</param>
		/// <param name="phase">The current phase.</param>
		/// <returns>The integer of the weight.</returns>
		public int GetAudienceWeight(AudienceCategory ac, int phase)
		{
			int? weightValue = null;
			// Same lookup as the top level weight: an unknown phase gives 1, and a phase without
			// its own row inherits from earlier phases. MassMarket has no entry in the dictionary,
			// so asking for it throws.
			for (int i = this.phases.IndexOf(phase); i >= 0; i--)
			{
				int value;
				if (this.audienceWeights[ac].TryGetValue(this.phases[i], out value))
				{
					weightValue = value;
					break;
				}
			}

			if (!weightValue.HasValue)
			{
				weightValue = 1;
			}

			return weightValue.Value;
		}

		/// <summary>
		/// Getter for the current weight of a quality if there any yet.
		/// </summary>
		/// <param name="quality">The quality.</param>
		/// <param name="phase">The current phase.</param>
		/// <returns>The integer of the weight.</returns>
		public int GetQualityWeight(int quality, int phase)
		{
			int? weightValue = null;
			// Only qualities 1 to 6 have dictionaries, so any other quality throws. The phase walk
			// and the default of 1 follow the same rule as the other weights.
			for (int i = this.phases.IndexOf(phase); i >= 0; i--)
			{
				int value;
				if (this.qualityWeights[quality].TryGetValue(this.phases[i], out value))
				{
					weightValue = value;
					break;
				}
			}

			if (!weightValue.HasValue)
			{
				weightValue = 1;
			}

			return weightValue.Value;
		}

		/// <summary>
		/// Getter for the current level of a bigger transmitter if there any yet.
		/// </summary>
		/// <param name="phase">The current phase.</param>
		/// <returns>The integer of the level.</returns>
		public int GetBiggerTransmitterLevel(int phase)
		{
			int? value = null;
			// Unlike the weights, the default here is level 0, so no bigger transmitter is wanted
			// until a phase sets a level.
			for (int i = this.phases.IndexOf(phase); i >= 0; i--)
			{
				int biggerTransmitterValue;
				if (this.biggerTransmitterValues.TryGetValue(this.phases[i], out biggerTransmitterValue))
				{
					value = biggerTransmitterValue;
					break;
				}
			}

			if (!value.HasValue)
			{
				value = 0;
			}

			return value.Value;
		}

		/// <summary>
		/// Getter for a boolean indicating, whether the goal of the game is public or not.
		/// </summary>
		/// <returns>The boolean value.</returns>
		public bool PlayPublic()
		{
			// Any goal other than money or endless counts as public.
			return GameSettings.Instance.GoalOfGame.GoalType != GameSettings.Goal.Type.Money && GameSettings.Instance.GoalOfGame.GoalType != GameSettings.Goal.Type.Endless;
		}

		/// <summary>
		/// Getter for all level ups with a corresponding day for a specific ai progress type.
		/// </summary>
		/// <param name="type">The ai progress type of which the level ups will be returned.</param>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The integer of the current start level.</returns>
		public Dictionary<int, int> GetLevelUpDates(AIProgressType type, GameSettings.DifficultyEnum difficulty)
		{
			Dictionary<int, int> dates = new Dictionary<int, int>();

			// The level-up days run from the level after the start level up to the maximum level.
			// Example: a start of 2 and a maximum of 4 read rows level_3 and level_4 and give keys
			// 3 and 4. The result is empty when the maximum is not above the start or the table is
			// missing.
			if (this.customProgressTables[difficulty] != null)
			{
				string stringID = this.GetStringID(type);
				var startLevel = this.customProgressTables[difficulty].GetInt(STRING_ID_START_LEVEL, stringID);
				var maxLevel = this.customProgressTables[difficulty].GetInt(STRING_ID_MAX_LEVEL, stringID);
				for (int i = startLevel + 1; i <= maxLevel; i++)
				{
					dates.Add(i, this.customProgressTables[difficulty].GetInt(STRING_ID_LEVEL_PATTERN + i.ToString(), stringID));
				}
			}

			return dates;
		}

		/// <summary>
		/// Getter for the offset for ai progress type differently handled.
		/// </summary>
		/// <param name="type">The ai progress type of which the offset will be returned.</param>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The integer of the current start level.</returns>
		public int GetLevelUpOffset(AIProgressType type, GameSettings.DifficultyEnum difficulty)
		{
			var offset = 0;

			if (this.customProgressTables[difficulty] != null)
			{
				offset = this.customProgressTables[difficulty].GetInt(STRING_ID_OFFSET, this.GetStringID(type));
			}

			return offset;
		}

		/// <summary>
		/// Getter for the start level for ai progress type.
		/// </summary>
		/// <param name="type">The ai progress type of which the start level will be returned.</param>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The integer of the current start level.</returns>
		public int GetStartLevel(AIProgressType type, GameSettings.DifficultyEnum difficulty)
		{
			var startLevel = 0;

			if (this.customProgressTables[difficulty] != null)
			{
				startLevel = this.customProgressTables[difficulty].GetInt(STRING_ID_START_LEVEL, this.GetStringID(type));
			}

			return startLevel;
		}

		/// <summary>
		/// Mapping method from enum to string id.
		/// </summary>
		/// <param name="type">The ai progress type which will be converted.</param>
		/// <returns>String id of the parameter.</returns>
		private string GetStringID(AIProgressType type)
		{
			string stringID = string.Empty;

			switch (type)
			{
				case AIProgressType.ShowConception:
					stringID = STRING_ID_SHOW_CONCEPTION;
					break;

				case AIProgressType.SeriesConception:
					stringID = STRING_ID_SERIES_CONCEPTION;
					break;

				case AIProgressType.MovieConception:
					stringID = STRING_ID_MOVIE_CONCEPTION;
					break;

				case AIProgressType.Production:
					stringID = STRING_ID_PRODUCTION;
					break;

				case AIProgressType.PostProduction:
					stringID = STRING_ID_POST_PRODUCTION;
					break;

				case AIProgressType.NewsProduction:
					stringID = STRING_ID_NEWS_PRODUCTION;
					break;

				case AIProgressType.NewsQuality:
					stringID = STRING_ID_NEWS_QUALITY;
					break;

				case AIProgressType.ProductionQuality:
					stringID = STRING_ID_PRODUCTION_QUALITY;
					break;

				case AIProgressType.BiggerTransmitter:
					stringID = STRING_ID_BIGGER_TRANSMITTER;
					break;

				case AIProgressType.Velocity:
					stringID = STRING_ID_VELOCITY;
					break;

				case AIProgressType.FireAlarm:
					stringID = STRING_ID_FIRE_ALARM;
					break;

				case AIProgressType.HeavyMetalRadio:
					stringID = STRING_ID_HEAVY_METAL_RADIO;
					break;

				case AIProgressType.JammingTransmitter:
					stringID = STRING_ID_JAMMING_TRANSMITTER;
					break;
			}

			return stringID;
		}

		/// <summary>
		/// Getter for the amount of slots in a scheduling.
		/// </summary>
		/// <returns>The integer of the amount of slots.</returns>
		public int GetRandomSlotInterval()
		{
			// The slot count is drawn around the configured count, with the lower bound clamped at
			// 0. Example: 8 slots with an offset of 2 give 6 to 10.
			var min = Math.Max(this.slotsPerScheduling - this.schedulingSlotOffset, 0);
			var max = this.slotsPerScheduling + this.schedulingSlotOffset;
			return Seltalia.Util.Random.Next(min, max + 1);
		}

		/// <summary>
		/// Getter for a random time value until the next scheduling.
		/// </summary>
		/// <returns>The data with value difference between late scheduling and slot start.</returns>
		public TimeData GetRandomScheduleTimeOffset()
		{
			// Only the second component of TimeData is randomized and the first stays 0.
			return new TimeData(0, Seltalia.Util.Random.Next(this.schedulingTimeOffsetMin, this.schedulingTimeOffsetMax + 1));
		}

		/// <summary>
		/// Getter for the saboteur's waiting time until the sabotage is done.
		/// </summary>
		/// <returns>The waiting time.</returns>
		public int GetSaboteurWaitingTime()
		{
			// The configured value is in in-game minutes and is returned in milliseconds.
			return this.saboteurWaitingTime * Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.milliseconds_per_ingame_minute);
		}

		/// <summary>
		/// Getter for the current value of audience calculation fuzziness.
		/// </summary>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The fuzziness value to calculate the audience fuzzy.</returns>
		public float GetRandomAudCalcFuzziness(GameSettings.DifficultyEnum difficulty)
		{
			// The cap of 0.99 keeps the lower result above zero, since the factor is 1 minus up to
			// the cap. The first random call picks a sign of +1 or -1 and the second a size
			// between half the cap and the cap. Example: a fuzziness of 0.2 gives a factor of
			// about 0.8 to 0.9 or about 1.1 to 1.2, never exactly 1.
			var maxFuzziness = Math.Min(this.audienceCalcFuzziness[difficulty], 0.99f);
			return 1f + ((1 - Seltalia.Util.Random.Next(2) * 2) * Seltalia.Util.Random.NextFloat(maxFuzziness / 2f, maxFuzziness));
		}

		/// <summary>
		/// Getter for the current ad weight factor of calcing.
		/// </summary>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The integer value.</returns>
		public int GetAdWeightFactor(GameSettings.DifficultyEnum difficulty)
		{
			// A missing file gives 0, which is raised to 1 here, so the factor never drops below
			// 1.
			return Math.Max(this.adWeightFactors[difficulty], 1);
		}

		/// <summary>
		/// Getter for the current value of AP/SP.
		/// </summary>
		/// <param name="t">The telecast.</param>
		/// <param name="costIncreaseFactor">Cost increase factor per ad booking (customAI only).</param>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The price for producing a show, series (per episode) or movie.</returns>
		public int GetProducingPrice(Telecast t, float costIncreaseFactor, GameSettings.DifficultyEnum difficulty)
		{
			// A configured factor below 1, including the 0 from a missing file, is raised to 1, so
			// the AI never pays less than the base price. Example: a price of 1000, a factor of
			// 1.5 and an increase of 0.2 give 1800.
			return (int)Math.Round(t.Price * Math.Max(this.producingPriceFactors[difficulty], 1) * (1 + costIncreaseFactor));
		}

		/// <summary>
		/// Getter for the current value of AP/SP for news producing. Each news snippet has the same price and the equal quality.
		/// </summary>
		/// <param name="quality">Quality which all news snippets have.</param>
		/// <param name="snippetCount">Amount of snippets which will be produced.</param>
		/// <param name="costIncreaseFactor">Cost increase factor per ad booking (customAI only).</param>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The amount of cents for producing the news.</returns>
		public int GetPriceForNews(int quality, int snippetCount, float costIncreaseFactor, GameSettings.DifficultyEnum difficulty)
		{
			var price = 0;
			// Every snippet shares one quality, so the same price is added once per snippet. A
			// count of 0 gives 0, and the total is then scaled like a telecast price.
			for (int i = 0; i < snippetCount; i++)
			{
				price += GameData.Instance.PriceData.GetTelecastPrice(quality, quality, TelecastType.News);
			}

			return (int)Math.Round(price * Math.Max(this.producingPriceFactors[difficulty], 1) * (1 + costIncreaseFactor));
		}

		/// <summary>
		/// Getter for the money spending factor.
		/// </summary>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The factor (should be between 0 and 1).</returns>
		public float GetMoneySpendingFactor(GameSettings.DifficultyEnum difficulty)
		{
			return this.moneySpendingFactors[difficulty];
		}

		/// <summary>
		/// Getter for the current value of the sabotage interval.
		/// </summary>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The randmized interval until the next sabotage.</returns>
		public int GetRandomSabotageInterval(GameSettings.DifficultyEnum difficulty)
		{
			// The interval is drawn around the configured value, with the lower bound clamped at
			// 0. Example: 60 with an offset of 15 gives 45 to 75.
			var min = Math.Max(this.sabotageIntervals[difficulty] - this.sabotageTimeOffsets[difficulty], 0);
			var max = this.sabotageIntervals[difficulty] + this.sabotageTimeOffsets[difficulty];
			return Seltalia.Util.Random.Next(min, max + 1);
		}

		/// <summary>
		/// Getter for the current value of the human player sabotage weight.
		/// </summary>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The weight relative to the total weight which has to be the 1f.</returns>
		public int GetHumanPlayerSabotageWeight(GameSettings.DifficultyEnum difficulty)
		{
			return this.humanPlayerSabotageWeights[difficulty];
		}

		/// <summary>
		/// Getter for the current value of the defuse factor for the jamming transmitter.
		/// </summary>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>A random value between minimum and maximum defuse factor.</returns>
		public float GetRandomJammingDefuseFactor(GameSettings.DifficultyEnum difficulty)
		{
			return Seltalia.Util.Random.NextFloat(this.jammingDefuseFactorsMin[difficulty], this.jammingDefuseFactorsMax[difficulty]);
		}

		/// <summary>
		/// Getter for the effect of the heavy metal radio at the given level.
		/// </summary>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <param name="level">The level of the heavy metal radio.</param>
		/// <returns>The effect value.</returns>
		public float GetHeavyMetalEffect(GameSettings.DifficultyEnum difficulty, byte level)
		{
			// When no effects were loaded, 0 is returned before any lookup can fail.
			if (this.heavyMetalEffects.Count == 0)
			{
				return 0;
			}

			if (level > this.heavyMetalEffects[difficulty].Count)
			{
				return this.heavyMetalEffects[difficulty][(byte)this.heavyMetalEffects[difficulty].Count];
			}
			else
			{
				return this.heavyMetalEffects[difficulty][level];
			}
		}

		/// <summary>
		/// Getter for the duration of the fire alarm at the given level.
		/// </summary>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <param name="level">The level of the fire alarm.</param>
		/// <returns>The duration of the fire alarm.</returns>
		public int GetFireAlarmDuration(GameSettings.DifficultyEnum difficulty, byte level)
		{
			// When no durations were loaded, 0 is returned before any lookup can fail.
			if (this.fireAlarmDurations.Count == 0)
			{
				return 0;
			}

			if (level > this.fireAlarmDurations[difficulty].Count)
			{
				return this.fireAlarmDurations[difficulty][(byte)this.fireAlarmDurations[difficulty].Count];
			}
			else
			{
				return this.fireAlarmDurations[difficulty][level];
			}
		}

		/// <summary>
		/// Getter for the current extra creditsPerDay which influences the revenue or costs of the compUser.
		/// </summary>
		/// <param name="difficulty">The difficulty that will be returned.</param>
		/// <returns>The extra revenue or costs in cents.</returns>
		public int GetCreditsPerDay(GameSettings.DifficultyEnum difficulty)
		{
			return this.creditsPerDay[difficulty];
		}

		/// <summary>
		/// Logs the given text in AI_log.txt if compilation is Debug.
		/// </summary>
		/// <param name="text">text to log.</param>
		[System.Diagnostics.Conditional("DEBUG")]
		public void Log(string text, Station s)
		{
			string messageTag = string.Empty;
			// An empty text writes a bare line with no tag. Otherwise the station's first player
			// must be an AiPlayerCustom, or the cast throws.
			if (text != string.Empty)
			{
				messageTag = "Tag " + Game.Instance.Time.WorkDay.ToString("00") + " ** " + Game.Instance.Time.GetCurrentTimeData().ToString() + " ** " + "Station " + s.ObjectId.ToString() + " (" + ((AiPlayerCustom)s.Players[0]).difficulty.ToString() + ") " + (s.IsGameOver ? "GAME_OVER" : string.Empty) + " ** ";
			}

			File.AppendAllText(Path.Combine(ClientMain.AppData.FullApplicationPath, "AI_log.txt"), messageTag + text + "\r\n");
		}
    }
}
