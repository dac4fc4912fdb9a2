/*
 * Matches time events by day and time of day. TryParse accepts a day, a named hour, both, or a
 * free-form string. Named hours come from the default values of game tech modifiers, read through
 * Game.Instance at parse time. Two sentinels widen a pattern: ANY_DAY for the day and
 * DAY_ONLY_TIME for the time. CheckCondition compares the pattern against the DayTimeData of the
 * event.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using System.IO;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [Serializable()]
    public class Condition_Time : Condition
    {
        /// <summary>
        /// Sentinel time meaning the whole day: a pattern holding it matches any time on its day.
        /// </summary>
        readonly TimeData DAY_ONLY_TIME = new TimeData(1000, 59);

        /// <summary>
        /// Sentinel day for a pattern that matches every day.
        /// </summary>
        const int ANY_DAY = -1;
        DayTimeData time;

        public Condition_Time(String[] parameters)
            : base(ConditionType.Time, parameters)
        {
        }
        public Condition_Time(DayTimeData time)
            : base(ConditionType.Time, new ConditionFullfillInfo(time.Day, null, null, null, null, GameEventActionType.undefined))
        {
            this.time = time;
        }

        protected override bool CheckCondition(Condition condition)
        {
            Condition_Time otherTime = condition as Condition_Time;
            // The day must be ANY_DAY or equal, and the time must be equal or the DAY_ONLY_TIME
            // sentinel. For example, pattern (ANY_DAY, 8:00) matches day 4 at 8:00 but not day 4
            // at 8:01.
            return (time.Day == ANY_DAY || time.Day == otherTime.time.Day) && (time.Time == otherTime.time.Time || time.Time == DAY_ONLY_TIME);
        }

        protected override bool TryParse(string[] parameters)
        {
            // With one parameter, a named hour gives that hour on any day. Otherwise the text is
            // read as a day number for the whole day, so "3" gives day 3 at DAY_ONLY_TIME;
            // int.Parse throws on text that is neither.
            if (parameters.Length == 1)
            {
                int hour;
                int minute;
                if (TryParseVariableHour(parameters[0], out hour, out minute))
                {
                    time = new DayTimeData(ANY_DAY, hour, minute);
                }
                else
                {
                    time = new DayTimeData(int.Parse(parameters[0]), DAY_ONLY_TIME);
                }
                return true;
            }
            // With two parameters, the first is a day number and the second must be a named hour.
            // A plain numeric hour in the second place is rejected.
            if (parameters.Length == 2)
            {
                int hour;
                int minute;
                if (TryParseVariableHour(parameters[1], out hour, out minute))
                {
                    time = new DayTimeData(int.Parse(parameters[0]), hour, minute);
                    return true;
                }
                return false;
            }
            // Any other count, zero included, joins the parts with no separator and passes the
            // result to DayTimeData.CreateFromString.
            String timeString = String.Empty;
            foreach (String entry in parameters)
            {
                timeString += entry;
            }
            this.time = DayTimeData.CreateFromString(timeString);
            return true;
        }

        /// <summary>
        /// Maps start_hour, on_air_hour and end_hour to the rounded default of the matching
        /// modifier. start_hour also sets minute 1, while the others keep minute 0. Unknown names
        /// return false with hour -1.
        /// </summary>
        private bool TryParseVariableHour(String parameter, out int hour, out int minute)
        {
            minute = 0;
            if (parameter == "start_hour")
            {
                hour = (int)Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.start_hour);
                minute = 1;
            }
            else if (parameter == "on_air_hour")
            {
                hour = (int)Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start);
            }
            else if (parameter == "end_hour")
            {
                hour = (int)Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour);
            }
            else
            {
                hour = -1;
                return false;
            }
            return true;
        }

        protected override void Serializing(BinaryWriter outStream)
        {
            Factory<DayTimeData>.Get().SerializeComplete(time, outStream);
        }

        protected override void Deserializing(BinaryReader inStream)
        {
            time = Factory<DayTimeData>.Get().Deserialize(inStream);
        }
    }
}
