/*
 * Value type for a point in game time, made of a day number plus a TimeData time of day. Ordering
 * and equality compare the day first and then the time. Conversions to and from a total minute
 * count use 1440 minutes per day. Serialize writes the time before the day, and Deserialize reads
 * them back in that same order, so the two must change together.
 */
using System;

using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Util;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    [GameSystem.Network.Network(isNetworked = false)]
    public struct DayTimeData : IEquatable<DayTimeData>, IComparable<DayTimeData>, ISelfSerializing<DayTimeData>
    {
        /// <summary>
        /// The default value: day 0 with a default TimeData.
        /// </summary>
        public static DayTimeData Empty;

        static DayTimeData()
        {
            Empty = new DayTimeData();
        }

        private TimeData time;
        private int day;

        #region Properties

        public TimeData Time
        {
            get { return time; }
        }

        public int Day
        {
            get { return day; }
        }

        #endregion

        #region Constructors

        public DayTimeData(int day)
            : this(day, TimeData.Midnight, true)
        {
        }

        public DayTimeData(int day, int hour, int minute)
            : this(day, new TimeData(hour, minute))
        {
        }

        public DayTimeData(int day, int hour, int minute, bool useCustomDayLength)
            : this(day, new TimeData(hour, minute), useCustomDayLength)
        {
        }

        public DayTimeData(int day, TimeData time)
            : this(day, time, false)
        {
        }

        public DayTimeData(int day, TimeData time, bool useCustomDayLength)
        {
            this.day = day;
            this.time = time;
        }
        #endregion

        /// <summary>
        /// Peels off whole days by subtracting TimeData(24, 0) while the remainder is at least that
        /// long. For 3000 minutes, two passes remove 2 * 1440, leaving day 2 with 120 minutes.
        /// </summary>
        public static DayTimeData CreateFromMinutes(int minutes)
        {
            TimeData tmp = new TimeData(0, minutes);
            int ctDays = 0;
            while (tmp >= new TimeData(24, 0))
            {
                ctDays++;
                tmp -= new TimeData(24, 0);
            }
            return new DayTimeData(ctDays, tmp);
        }

        public int GetMinutes()
        {
            // The inverse of CreateFromMinutes: day 2 with a time whose GetMinutes is 120 gives 2
            // * 1440 + 120 = 3000.
            int minutes = (24 * 60 * Day) + this.Time.GetMinutes();
            return minutes;
        }

        #region Numerics

        public static bool operator ==(DayTimeData a, DayTimeData b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(DayTimeData a, DayTimeData b)
        {
            return !a.Equals(b);
        }

        public static bool operator <(DayTimeData a, DayTimeData b)
        {
            // The relational operators test CompareTo against exactly -1, 0 and 1.
            return a.CompareTo(b) == -1;
        }

        public static bool operator <=(DayTimeData a, DayTimeData b)
        {
            int val = a.CompareTo(b);
            return val == -1 || val == 0;
        }

        public static bool operator >(DayTimeData a, DayTimeData b)
        {
            return a.CompareTo(b) == 1;
        }

        public static bool operator >=(DayTimeData a, DayTimeData b)
        {
            int val = a.CompareTo(b);
            return val == 1 || val == 0;
        }

        public override int GetHashCode()
        {
            // Uses the same fields as Equals, so equal values produce equal hashes.
            return (this.day * 2880) + this.time.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return (obj is DayTimeData) && Equals((DayTimeData)obj);
        }

        public bool Equals(DayTimeData other)
        {
            return Day == other.Day && Time == other.Time;
        }

        public int CompareTo(DayTimeData other)
        {
            // The day decides first; only on the same day does the time of day break the tie.
            if (this.Day < other.Day)
            {
                return -1;
            }
            if (this.Day == other.Day)
            {
                return this.Time.CompareTo(other.Time);
            }
            return 1;
        }
        #endregion

        public override string ToString()
        {
            return string.Format("{0} - {1}", Day.ToString(), Time.ToString());
        }

        public void Serialize(System.IO.BinaryWriter outStream)
        {
            // Order matters: the time is written first, then the day, and Deserialize mirrors
            // this.
            Factory<TimeData>.Get().SerializeComplete(Time, outStream);
            Factory<int>.Get().SerializeComplete(Day, outStream);
        }

        public void Deserialize(System.IO.BinaryReader inStream)
        {
            // Overwrites this struct's fields in place, reading them in the order Serialize wrote
            // them.
            time = Factory<TimeData>.Get().Deserialize(inStream);
            day = Factory<int>.Get().Deserialize(inStream);
        }

        internal static DayTimeData CreateFromString(string dayTimeDataString)
        {
            // Splits on the listed separator strings and drops empty pieces. The first piece is
            // parsed as the day and the second is handed to TimeData.CreateFromString. For "3 -
            // 08:30" the pieces are "3" and "08:30"; fewer than two pieces makes the indexing
            // throw.
            string[] split = dayTimeDataString.Split(new string[] { "[a-z]", "[A-Z]", "-", "–", "_", " " }, StringSplitOptions.RemoveEmptyEntries);
            return new DayTimeData(int.Parse(split[0]), TimeData.CreateFromString(split[1]));
        }
    }
}
