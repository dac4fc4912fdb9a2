/*
 * Reads top_level_categories.csv once and stores, for each telecast type, its minimum and maximum
 * duration, novelty loss and gain durations, novelty loss per broadcast, and image weights for the
 * first six episodes of a serial. Each value goes into a SortedList keyed by TelecastType, and the
 * getters only index those lists. Novelty durations are optional: a cell of -1 leaves the type
 * out, and the matching getter then returns null.
 */
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.IO;

namespace Seltalia.Crazytv.GameState {

    [Network(isNetworked = false)]
    public class TopLevelCategoryData {
        #region DATA_TABLES



        const string FILE_NAME = "top_level_categories.csv";
        const string MIN_DURATION = "Min Duration";
        const string MAX_DURATION = "Max Duration";
        const string NOVELTY_LOSS_DURATION = "Novelty Loss Duration";
        const string NOVELTY_GAIN_DURATION = "Novelty Gain Duration";
        const string NOVELTY_LOSS_PER_BROADCAST = "Novelty Loss Per Broadcast";
        const string IMAGE_WEIGHT = "image_weight_";
        /// <summary>
        /// Cell text that marks a novelty duration as absent for a type.
        /// </summary>
        const string EMPTY = "-1";
        /// <summary>
        /// Image weights are read for episode positions 1 up to this value; later episodes reuse
        /// the last weight.
        /// </summary>
        const int MAX_SERIAL_EPISODES = 6;

        #endregion
        struct MinMaxDuration{
           internal int min;
            internal int max;
        }

        SortedList<TelecastType, MinMaxDuration> MinMax = new SortedList<TelecastType, MinMaxDuration>();
        SortedList<TelecastType, DayTimeData> NoveltyLossDuration = new SortedList<TelecastType, DayTimeData>();
        SortedList<TelecastType, DayTimeData> NoveltyGainDuration = new SortedList<TelecastType, DayTimeData>();
        SortedList<TelecastType, int> NoveltyLossPerBroadcast = new SortedList<TelecastType, int>();
        SortedList<TelecastType, SortedList<int, float>> ImageWeight = new SortedList<TelecastType, SortedList<int, float>>();

        public TopLevelCategoryData() {
            Table table = GameSettings.Instance.LoadDataTable(FILE_NAME);

            // Rows are looked up by enum member name for every TelecastType, News included.
            foreach (TelecastType tType in System.Enum.GetValues(typeof(TelecastType))) {
                MinMax.Add(tType, new MinMaxDuration() {
                    min = table.GetInt(MIN_DURATION, tType.ToString()),
                    max = table.GetInt(MAX_DURATION, tType.ToString())
                });
                // Read NoveltyLossDuration/NoveltyGainDuration
                string noveltyLossString = table.GetString(NOVELTY_LOSS_DURATION, tType.ToString());
                if (noveltyLossString != EMPTY)
                    NoveltyLossDuration.Add(tType, DayTimeData.CreateFromString(noveltyLossString));
                string noveltyGainString = table.GetString(NOVELTY_GAIN_DURATION, tType.ToString());
                if (noveltyGainString != EMPTY)
                    NoveltyGainDuration.Add(tType, DayTimeData.CreateFromString(noveltyGainString));
                NoveltyLossPerBroadcast.Add(tType, table.GetInt(NOVELTY_LOSS_PER_BROADCAST, tType.ToString()));
                ImageWeight.Add(tType, new SortedList<int, float>());
                // Columns image_weight_1 to image_weight_6 give the weight for each episode
                // position.
                for (int i = 1; i <= MAX_SERIAL_EPISODES; i++)
                    ImageWeight[tType].Add(i, table.GetFloat(IMAGE_WEIGHT + i.ToString(), tType.ToString()));
            }
        }

        public int GetMinimumDuration(TelecastType type) {
            return MinMax[type].min;
        }

        public int GetMaximumDuration(TelecastType type) {
            return MinMax[type].max;
        }

        public void GetDurations(TelecastType type, out int min, out int max) {
            min = MinMax[type].min;
            max = MinMax[type].max;
        }

        /// <summary>
        /// Returns null when the cell held -1, so callers can tell a missing novelty loss from a
        /// zero duration.
        /// </summary>
        public DayTimeData? GetNoveltyLossDuration(TelecastType type) {
            if (NoveltyLossDuration.ContainsKey(type))
                return NoveltyLossDuration[type];
            else
                return null;
        }

        public DayTimeData? GetNoveltyGainDuration(TelecastType type) {
            if (NoveltyGainDuration.ContainsKey(type))
                return NoveltyGainDuration[type];
            else
                return null;
        }

        public int GetNoveltyLossPerBroadcast(TelecastType type) {
            return NoveltyLossPerBroadcast[type];
        }

        /// <summary>
        /// A standalone telecast uses the weight for position 1. A serial episode uses its 1-based
        /// index capped at 6, so the 9th episode (index 8) gives min(9, 6) = 6.
        /// </summary>
        public float GetImageWeight(Telecast tele) {
            int ep = 1;
            if (tele.Serial != null) {
                ep = System.Math.Min(tele.Serial.IndexOf(tele) + 1, TopLevelCategoryData.MAX_SERIAL_EPISODES);

            }
            return ImageWeight[tele.TopLevelCategory][ep];
        }
    }


}
