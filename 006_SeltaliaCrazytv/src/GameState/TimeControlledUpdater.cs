/*
 * One-shot scheduler that keeps callbacks keyed by game time in a SortedList and fires those whose
 * key equals the time passed to Update.
 */
using System;
using System.Collections.Generic;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class TimeControlledUpdater
    {
        SortedList<DayTimeData, Action<DayTimeData>> actions = new SortedList<DayTimeData, Action<DayTimeData>>();

        public TimeControlledUpdater()
        {

        }

        #region Methods

        /// <summary>
        /// Actions added for a time that is already scheduled are combined into that time's
        /// multicast delegate.
        /// </summary>
        public void Add(DayTimeData time, Action<DayTimeData> action)
        {
            if (!actions.ContainsKey(time))
                actions.Add(time, action);
            else
                actions[time] += action;
        }
        public void Remove(DayTimeData time)
        {
            actions.Remove(time);
        }
        /// <summary>
        /// The indexer throws KeyNotFoundException when no entry exists for the time. An entry
        /// whose chain becomes empty is removed.
        /// </summary>
        public void Remove(DayTimeData time, Action<DayTimeData> action)
        {
            actions[time] -= action;
            if (actions[time] == null)
                actions.Remove(time);
        }
        /// <summary>
        /// Only an exact key match fires, and the entry is then deleted, so a time skipped over
        /// between updates never runs.
        /// </summary>
        public void Update(DayTimeData currentTime)
        {
            if (actions.ContainsKey(currentTime))
            {
                actions[currentTime](currentTime);
                actions.Remove(currentTime);
            }
        }

        #endregion
    }
}
