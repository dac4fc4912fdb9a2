/*
 * Loads the advertisement settings from two CSV tables once, in the constructor, and then answers
 * lookups by category, audience count and day. The constructor reads the category count and the
 * global factors from the advertisement table. It also turns the weights table into target weights
 * grouped by phase. Per-category methods find their row by the name "Category" plus the number,
 * then read a value or draw a random one between that row's min and max columns.
 * GetTargetWeightPhase turns a day into a phase start, and GetTargetWeight uses that start as its
 * key.
 */
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util;
using Seltalia.Util.IO;
namespace Seltalia.Crazytv.GameState {
    /// <summary>
    /// Implementiert den Zugriff auf die Werbedateneinstellungen.
    /// <para/>
    /// Nicht zu verwechseln mit AdvertisementManager
    /// </summary>
    [Network(isNetworked = false)]
    public class AdvertisementData {
        const string FILE_NAME_ADVERTISEMENTS = "advertisements.csv";

        const string ROW_PATTERN = "Category";
        const string NAME = "Name";
        const string PARAM = "Param";
        const string FACTOR_MIN = "FactorMin";
        const string FACTOR_MAX = "FactorMax";         
        const string VALUE_MIN = "ValueMin";
        const string VALUE_MAX = "ValueMax";
        const string PENALTY = "Penalty";
        const string TIME_LIMIT_MIN = "TimeLimitMin";
        const string TIME_LIMIT_MAX = "TimeLimitMax";
        const string BROADCASTS_MIN = "BroadcastsMin";
        const string BROADCASTS_MAX = "BroadcastsMax";
        const string TECH_LEVEL = "Techlevel";
        const string DAY = "Day";

        const string TARGET_FACTOR_2 = "targetFactor2";
        const string TARGET_FACTOR_3 = "targetFactor3";
        const string TARGET_FACTOR_ALL = "targetFactorAll";

        const string FILE_NAME_TARGET_WEIGHTS = "advertisement_target_weights.csv";

        const string ONE_TARGET = "one_target";
        const string TWO_TARGETS = "two_targets";
        const string THREE_TARGETS = "three_targets";
        const string ALL_TARGETS = "all_targets";

        const string VALUE_FACTOR_TIMELIMIT = "valueFactorTimeLimit";
        const string VALUE_FACTOR_BROADCASTS = "valueFactorBroadcasts";     

        /// <summary>
        /// Holds global rows, read through the PARAM column, as well as one "CategoryN" row per
        /// category; categoryCount sets how many of these rows are scanned.
        /// </summary>
        private Table adTable;
        private int categoryCount;
        private float targetFactor2, targetFactor3, targetFactorAll;

        private Table targetWeightTable;
        /// <summary>
        /// Phase start days in file row order; GetTargetWeightPhase scans this list from the end,
        /// so it expects the days in ascending order.
        /// </summary>
        private List<int> targetWeightPhases;
        /// <summary>
        /// Keyed by phase start day, then by the column header of the weights table (for example
        /// "two_targets").
        /// </summary>
        private IDictionary<int, IDictionary<string, int>> targetWeights;

        public float ValueFactorTimelimit { get; private set; }
        public float ValueFactorBroadcasts { get; private set; }

        public AdvertisementData() {
            adTable = GameSettings.Instance.LoadDataTable(FILE_NAME_ADVERTISEMENTS);
            // The category count comes from the top-left cell, column 0 and row 0.
            categoryCount = adTable.GetInt(0, 0);

            targetFactor2 = adTable.GetFloat(PARAM, TARGET_FACTOR_2);
            targetFactor3 = adTable.GetFloat(PARAM, TARGET_FACTOR_3);
            targetFactorAll = adTable.GetFloat(PARAM, TARGET_FACTOR_ALL);

            ValueFactorTimelimit = adTable.GetFloat(PARAM, VALUE_FACTOR_TIMELIMIT);
            ValueFactorBroadcasts = adTable.GetFloat(PARAM, VALUE_FACTOR_BROADCASTS);

            targetWeightTable = GameSettings.Instance.LoadDataTable(FILE_NAME_TARGET_WEIGHTS);
            targetWeightPhases = new List<int>();
            targetWeights = new SortedList<int, IDictionary<string, int>>();

            // Row 0 holds the column headers and column 0 holds each phase's start day, so the
            // data starts at index 1 for both. A repeated start day or header makes SortedList.Add
            // throw.
            for (int row = 1; row < targetWeightTable.Rows; row++) {
                int targetWeightPhaseStart = targetWeightTable.GetInt(0, row);

                targetWeightPhases.Add(targetWeightPhaseStart);
                targetWeights.Add(targetWeightPhaseStart, new SortedList<string, int>());

                for (int column = 1; column < targetWeightTable.Columns; column++) {
                    string targetWeightType = targetWeightTable.GetString(column, 0);
                    int weight = targetWeightTable.GetInt(column, row);

                    targetWeights[targetWeightPhaseStart].Add(targetWeightType, weight);
                }
            }
        }

        /// <summary>
        /// Gibt die moeglichen Kategorien fuer die Zieltechlevel zurueck.
        /// Wenn hoehere Techlevel unter den gegebenen Werten liegen, wird die maximale Kategorie, die unter dem
        /// maxTechLevel liegt dazugepackt.
        /// </summary>
        public List<int> GetPossibleCategories(int minTechLevel, int maxTechLevel) {
            // Fallback category: the unlocked category with the highest tech level strictly below
            // maxTechLevel. Ties keep the earlier category, because the comparison is strict.
            int? bestTechLevel = null;
            int bestTechLevelValue = -1;

            List<int> allowedCategories = new List<int>();

            for (int category = 1; category <= categoryCount; category++) {
                int techLevel = adTable.GetInt(TECH_LEVEL, ROW_PATTERN + category.ToString());
                int day = adTable.GetInt(DAY, ROW_PATTERN + category.ToString());

                if (Game.Instance.Time.WorkDay >= day && techLevel > bestTechLevelValue && techLevel < maxTechLevel) {
                    bestTechLevelValue = techLevel;
                    bestTechLevel = category;
                }

                // With tech levels 1, 3 and 5 for categories 1 to 3 and a range of 4..4, nothing
                // matches here. The fallback ends as category 2, since 1 passes first, then 3
                // beats it, and 5 is not below 4.
                if (Game.Instance.Time.WorkDay >= day && techLevel >= minTechLevel && techLevel <= maxTechLevel) {
                    allowedCategories.Add(category);
                }
            }

            // The fallback is used only when no category lies in range. If no category below
            // maxTechLevel is unlocked for the current work day, the list stays empty.
            if (allowedCategories.Count == 0 && bestTechLevel != null) {
                allowedCategories.Add((int)bestTechLevel);
            }
            return allowedCategories;
        }

        /// <summary>
        /// Passes ValueMax plus one as the upper bound; the time limit and broadcast draws below
        /// use the same pattern.
        /// </summary>
        public int GetRandomValue(int category) {
            return Random.Next(adTable.GetInt(VALUE_MIN, ROW_PATTERN + category.ToString()), adTable.GetInt(VALUE_MAX, ROW_PATTERN + category.ToString()) + 1);
        }

        public int GetRandomTimeLimit(int category) {
            return Random.Next(adTable.GetInt(TIME_LIMIT_MIN, ROW_PATTERN + category.ToString()), adTable.GetInt(TIME_LIMIT_MAX, ROW_PATTERN + category.ToString()) + 1);
        }

        public int GetRandomBroadcasts(int category) {
            return Random.Next(adTable.GetInt(BROADCASTS_MIN, ROW_PATTERN + category.ToString()), adTable.GetInt(BROADCASTS_MAX, ROW_PATTERN + category.ToString()) + 1);
        }

        public float GetRandomFactor(int category) {
            // The float draw passes FactorMax unchanged, with no plus one.
            return Random.NextFloat(adTable.GetFloat(FACTOR_MIN, ROW_PATTERN + category.ToString()), adTable.GetFloat(FACTOR_MAX, ROW_PATTERN + category.ToString()));
        }

        public float GetPenalty(int category) {
            return adTable.GetFloat(PENALTY, ROW_PATTERN + category.ToString());
        }

        public float GetParam(int category) {
            return adTable.GetFloat(PARAM, ROW_PATTERN + category.ToString());
        }

        public int GetTechLevel(int category) {
            return adTable.GetInt(TECH_LEVEL, ROW_PATTERN + category.ToString());
        }

        /// <summary>
        /// One audience gives 1 and two or three give their factors. A count equal to the number of
        /// AudienceCategory values minus one gives targetFactorAll, unless that count is 2 or 3,
        /// which the earlier checks catch first; every other count gives 1.
        /// </summary>
        public float GetTargetFactor(int audienceCount) {
            if (audienceCount == 1)
                return 1;
            if (audienceCount == 2)
                return targetFactor2;
            if (audienceCount == 3)
                return targetFactor3;
            if (audienceCount == System.Enum.GetValues(typeof(AudienceCategory)).Length - 1)
                return targetFactorAll;
            // default-fall
            return 1;
        }

        public int GetTargetWeightPhase(int day) {
            // Returns 1 when the day comes before every phase start or when there are no phases.
            int result = 1; // too early
            // Takes the latest phase that has already started: with phases 1, 10 and 20, day 15
            // gives 10 and day 20 gives 20.
            for (int i = targetWeightPhases.Count - 1; i >= 0; i--) {
                if (day >= targetWeightPhases[i]) {
                    result = targetWeightPhases[i];
                    break;
                }
            }
            return result;
        }

        public int GetTargetWeight(int phase, int targetCount) {
            // The phase must be a start day read from the file, and the target-count string must
            // match a header. Otherwise the indexer throws KeyNotFoundException.
            return targetWeights[phase][GetTargetCountStringID(targetCount)];
        }

        /// <summary>
        /// Every count except 1, 2 and 3, including 0 and negative numbers, maps to all_targets.
        /// </summary>
        private string GetTargetCountStringID(int targetCount) {
            switch (targetCount) {
                case 1:
                    return ONE_TARGET;
                case 2:
                    return TWO_TARGETS;
                case 3:
                    return THREE_TARGETS;
                default:
                    return ALL_TARGETS;
            }
        }


    }
}
