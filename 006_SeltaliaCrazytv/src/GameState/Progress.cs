/*
 * Tracks one AI capability level that rises over time. On each hourly tick from ProgressManager,
 * it counts hours until the next level's configured hour passes or its condition reports the level
 * reached. It then waits a random number of extra hours before raising the level. Tech-based
 * levels are pushed back to the manager on every change.
 */
using System;
using System.Collections.Generic;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class Progress
    {
        int level;
        public int Level
        {
            // A sabotaged progress reports level 0 but keeps its real level for when the sabotage
            // ends.
            get { return IsSabotaged ? 0 : level; }
        }

        public bool IsSabotaged;

        AIProgressType type;
        IProgressCondition condition;

        ProgressManager progressManager;
        Dictionary<int, int> levelUpDates;
        int offset; //Maximum wait-offset after reappearing-hour (condition is fulfilled)
        /// <summary>
        /// Null means no level-up is pending.
        /// </summary>
        int? nextLevelUpHour;
        /// <summary>
        /// Never reset after a level-up, so the configured dates count hours since this progress
        /// was created.
        /// </summary>
        int elapsedHours;

        public Progress(AIProgressType type, IProgressCondition condition, ProgressManager progressManager)
        {
            this.type = type;
            this.condition = condition;
            this.progressManager = progressManager;

            level = GameData.Instance.AIData.GetStartLevel(type, progressManager.Difficulty);
            OnLevelChanged();
            levelUpDates = GameData.Instance.AIData.GetLevelUpDates(type, progressManager.Difficulty);
            offset = GameData.Instance.AIData.GetLevelUpOffset(type, progressManager.Difficulty);
            nextLevelUpHour = null;
            elapsedHours = 0;

            progressManager.OnNextHour += OnNextHour;
        }

        public void OnNextHour()
        {
            // With no date configured for the next level, the progress unsubscribes and stays at
            // its current level.
            if (!levelUpDates.ContainsKey(level + 1))
            {
                progressManager.OnNextHour -= OnNextHour;
                return;
            }

            elapsedHours++;

            if (nextLevelUpHour == null)
            {
                if (elapsedHours >= levelUpDates[level + 1]
                || condition.Fulfilled(level + 1))
                {
                    // Example: with an offset of 3 and the level-up date reached at hour 10, the
                    // level rises at a random hour from 10 onward, at most 3 hours later.
                    nextLevelUpHour = elapsedHours + Seltalia.Util.Random.Next(0, offset + 1);
                }
            }
            if (nextLevelUpHour != null && elapsedHours >= nextLevelUpHour)
            {
                level++;
                OnLevelChanged();
                nextLevelUpHour = null;
            }
        }

        void OnLevelChanged()
        {
            if (condition is TechCondition)
            {
                progressManager.On_LevelChanged(type, level, (condition as TechCondition).TechType);
            }
        }
    }
}
