using System;

using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Structure that represents time (hours and minutes) in 24h-format.
    /// </summary>
    [Serializable]
    public struct TimeData : IComparable<TimeData>, IEquatable<TimeData>
    {
        /// <summary>
        /// Used by the parameterless GetFormattedTimeString; it defaults to the first TimeFormat
        /// member until something assigns it.
        /// </summary>
        public static TimeFormat StandardTimeFormat;

        /// <summary>
        /// Time data structure of midnight.
        /// </summary>
        public static TimeData Midnight { get { return new TimeData(0, 0); } }

        /// <summary>
        /// Time data structure of one minute.
        /// </summary>
        public static TimeData OneMinute { get { return new TimeData(0, 1); } }

        /// <summary>
        /// Time data structure of one hour.
        /// </summary>
        public static TimeData OneHour { get { return new TimeData(1, 0); } }

        /// <summary>
        /// Hours are never wrapped at 24, so values such as 25 can occur after addition and are
        /// kept as they are.
        /// </summary>
        private int hour;
        /// <summary>
        /// The hour part of this time data.
        /// </summary>
        public int Hour { get { return hour; } }
        
        private int minute;
        /// <summary>
        /// The minutes part of this time data.
        /// </summary>
        public int Minute { get { return minute; } }

        /// <param name="hour">The new hour of this time data.</param>
        /// <param name="minute">The new minute of this time data.</param>
        public TimeData(int hour, int minute)
        {
            this.hour = hour;
            this.minute = minute;
            while (Minute >= 60)
            {
                this.minute -= 60;
                this.hour++;
            }
        }

        #region format time as (hour,minute) strings

        /// <summary>
        /// Returns a formatted time string representing the current time with respect to the standard time format.
        /// </summary>
        /// <returns>The formatted time.</returns>
        public string GetFormattedTimeString()
        {
            return GetFormattedTimeString(StandardTimeFormat);
        }

        /// <summary>
        /// Returns a formatted time string representing the current time with respect to the given time format.
        /// </summary>
        /// <param name="format">The format to possibly use.</param>
        /// <returns>The formatted time.</returns>
        public string GetFormattedTimeString(TimeFormat format)
        {
            // Pads single-digit minutes, so 7 minutes prints as "07".
            string minuteDigit = (Minute < 10) ? "0" : "";
            switch (format)
            {
                case TimeFormat.American:
                    {                        
                        // Hours 12 through 23 count as "pm"; every other hour, including 0 and 24,
                        // counts as "am".
                        string timeType = ((Hour >= 12) && (Hour < 24)) ? "pm" : "am";
                        // Maps 0 and 12 to 12, e.g. 13 becomes 1 and 0 becomes 12.
                        int adjustedHour = (Hour % 12 != 0) ? (Hour % 12) : 12;
                        return String.Format("{0}:{1}{2} {3}", adjustedHour, minuteDigit, Minute, timeType);
                    }
                case TimeFormat.European:
                    {
                        // Wraps hours past midnight, e.g. hour 25 with 5 minutes prints "1:05".
                        // The hour is not padded here.
                        return String.Format("{0}:{1}{2}", Hour % 24, minuteDigit, Minute);
                    }
                default:
                    // Any format other than American or European is rejected.
                    throw new ArgumentException(String.Format("the time format {0} is not supported.", format));
            }
        }
        #endregion

        /// <summary>
        /// Converts the value of the current time data to its equivalent standard String representation.
        /// </summary>
        /// <returns>standard 24h representation of time</returns>
        public override string ToString()
        {
            // Unlike the European format, this always pads both parts to two digits and does not
            // wrap hours, e.g. 25:05 stays "25:05".
            string hourDigit = (Hour < 10) ? "0" : "";
            string minuteDigit = (Minute < 10) ? "0" : "";
            return String.Format("{0}{1}:{2}{3}", hourDigit, Hour, minuteDigit, Minute);
        }

        /// <summary>
        /// Serves as the default hash function. It returns the amount of minutes of the time.
        /// </summary>
        /// <returns>A hash code for the current time.</returns>
        public override int GetHashCode()
        {
            // Equal times give equal minute totals, so this hash agrees with Equals for normalized
            // values.
            return GetMinutes();
        }

        /// <summary>
        /// Returns the amount of minutes represented by this time data structure.
        /// </summary>
        /// <returns>Amount of minutes.</returns>
        public int GetMinutes()
        {
            // For example, 2:30 gives 150. Hours past 24 keep counting, so 25:00 gives 1500.
            return Hour * 60 + Minute;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object. </param>
        /// <returns>Returns true if both objects represent the same time span. Returns false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is TimeData && Equals((TimeData)obj);
        }

        /// <summary>
        /// Determines whether the specified <see cref="TimeData" /> is equal to the current <see cref="TimeData" />.
        /// </summary>
        /// <param name="other">The <see cref="TimeData" /> to compare with the current <see cref="TimeData" />.</param>
        /// <returns>True if the specified <see cref="TimeData" /> is equal to the current <see cref="TimeData" />; otherwise, false.</returns>
        public bool Equals(TimeData other)
        {
            if (other == null) // TimeData is struct
            {
                return false;
            }

            if (Hour == other.Hour && Minute == other.Minute)
            {
                return true;
            }

            return false;
        }

        #region implemented interface IComparable<TimeData>

        /// <summary>
        /// Compares the current time data instance to the given one.
        /// </summary>
        /// <param name="other">The time data to compare with the current one.</param>
        /// <returns>
        /// If the current instance is smaller, returns -1
        /// if the current instance is equal, returns 0
        /// if the current instance is greater, returns 1
        /// </returns>
        public int CompareTo(TimeData other)
        {
            // Hours are compared first, so this ordering only matches minute totals when minutes
            // stay in 0..59.
            if (Hour < other.Hour)
            {
                return -1;
            }
            else if (Hour == other.Hour)
            {
                if (Minute < other.Minute)
                {
                    return -1;
                }
                else if (Minute > other.Minute)
                {
                    return 1;
                }

                return 0;
            }
            else
            {
                return 1;
            }
        }
        #endregion

        /// <summary>
        /// Returns the difference in minutes between the current time and the given one.
        /// </summary>
        /// <param name="other">The time for which the difference shall be calculated.</param>
        /// <returns>The amount of minutes between the current time and the given one.</returns>
        public int DifferenceInMinutes(TimeData other)
        {
            // The larger time is always the minuend, so the result is never negative, e.g. 8:30
            // and 10:00 give 90 in either order.
            TimeData minuend;

            if (other > this)
            {
                minuend = other - this;
            }
            else
            {
                minuend = this - other;
            }

            return minuend.Hour * 60 + minuend.Minute;
        }

        /// <summary>
        /// Creates a time instance from a time string, where hours and minutes are divided by colons, e.g. "22:15"
        /// </summary>
        /// <param name="time">The time string.</param>
        /// <returns>The created time instance.</returns>
        public static TimeData CreateFromString(string time)
        {
            // Expects at least two colon-separated parts; Int32.Parse throws on non-numeric parts
            // and indexing throws if there is no colon.
            String[] splitedTimeInParts = time.Split(new char[] { ':' });
            // Fields are set directly, so the constructor's minute carry does not run, e.g. "1:75"
            // stays 1 hour 75 minutes.
            TimeData td = new TimeData();

            td.hour = Int32.Parse(splitedTimeInParts[0]);
            td.minute = Int32.Parse(splitedTimeInParts[1]);

            return td;
        }

        /// <summary>
        /// Returns the rounded version of the given time, where it has been rounded w.r.t. the given step and the 
        /// rounding mode. 
        /// </summary>
        /// <param name="time">The time that shall be rounded.</param>
        /// <param name="step">The rounding step.</param>
        /// <param name="mode">The method of rounding.</param>
        /// <returns>The rounded time.</returns>
        public static TimeData Round(TimeData time, TimeData step, RoundingMode mode)
        {
            // A zero step makes the % operator divide by zero.
            switch (mode)
            {
                case RoundingMode.Floor:
                    // Drops the remainder, e.g. 7:50 with a 0:15 step gives 7:45.
                    return time - (time % step);
                case RoundingMode.Ceil:
                    // Adds the missing part of the step, so 7:50 with a 0:15 step gives 8:00,
                    // and an exact multiple such as 8:00 stays as it is.
                    return ((time % step).GetMinutes() == 0) ? time : time + (step - (time % step));
                default:
                    throw new ArgumentException(String.Format("the rounding mode {0} is not supported.", mode));
            }
        }

        #region operator overloads

        /// <summary>
        /// Adds the two time instances. Minutes beyond 59 are carried over into the hours.
        /// </summary>
        /// <param name="a">The first time instance.</param>
        /// <param name="b">The second time instance.</param>
        /// <returns>The sum of the two time instances.</returns>
        public static TimeData operator +(TimeData a, TimeData b)
        {
            // Assumes both minute parts are below 60, so at most one hour is carried, e.g. 0:45 +
            // 0:30 gives 1:15.
            int carry = ((a.Minute + b.Minute) < 60) ? 0 : 1;
            return new TimeData(a.Hour + b.Hour + carry, (a.Minute + b.Minute) % 60);
        }

        /// <summary>
        /// Subtracts the two time instances. Missing minutes are borrowed from the hours.
        /// </summary>
        /// <param name="a">The first time instance.</param>
        /// <param name="b">The second time instance.</param>
        /// <returns>The difference of the two time instances.</returns>
        public static TimeData operator -(TimeData a, TimeData b)
        {
            // Borrows one hour when the minutes would go negative, e.g. 1:15 - 0:30 gives 0:45. A
            // larger b yields a negative hour.
            int carry = ((a.Minute - b.Minute) < 0) ? 1 : 0;
            return new TimeData(a.Hour - b.Hour - carry, (a.Minute - b.Minute + 60) % 60);
        }

        /// <summary>
        /// The modulo of the two time instances, e.g. 3h 15min % 2h 30min = 0h 45min
        /// </summary>
        /// <param name="a">The time instance that shall be divided.</param>
        /// <param name="b">The time instance that is the divider.</param>
        /// <returns>The result of the modulo operation.</returns>
        public static TimeData operator %(TimeData a, TimeData b)
        {
            // Works on minute totals, e.g. 3:15 % 2:30 is 195 % 150 = 45, giving 0:45. A zero b
            // throws a divide-by-zero exception.
            int minutes = (a.Hour * 60 + a.Minute) % (b.Hour * 60 + b.Minute);
            // Splits the minute total back into whole hours and the remaining minutes.
            return new TimeData((minutes - minutes % 60) / 60, minutes % 60);
        }

        /// <summary>
        /// == Operator
        /// </summary>
        /// <param name="a">The first time instance.</param>
        /// <param name="b">The second time instance.</param>
        /// <returns>True if both time instances represent the same time, false otherwise.</returns>
        public static bool operator ==(TimeData a, TimeData b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            return a.Equals(b);
        }

        /// <summary>
        /// != Operator
        /// </summary>
        /// <param name="a">The first time instance.</param>
        /// <param name="b">The second time instance.</param>
        /// <returns>Negation of an ==-expression.</returns>
        public static bool operator !=(TimeData a, TimeData b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Checks whether the first time instance is strictly smaller than the second one.
        /// </summary>
        /// <param name="a">The first time instance.</param>
        /// <param name="b">The second time instance.</param>
        /// <returns>True if the first time instance is strictly smaller than the second one, false otherwise.</returns>
        public static bool operator <(TimeData a, TimeData b)
        {
            // Relies on CompareTo returning exactly -1, 0 or 1.
            return a.CompareTo(b) == -1;
        }

        /// <summary>
        /// Checks whether the first time instance is smaller than or equal to the second one.
        /// </summary>
        /// <param name="a">The first time instance.</param>
        /// <param name="b">The second time instance.</param>
        /// <returns>True if the first time instance is smaller than or equal to the second one, false otherwise.</returns>
        public static bool operator <=(TimeData a, TimeData b)
        {
            int result = a.CompareTo(b);
            return result == -1 || result == 0;
        }

        /// <summary>
        /// Checks whether the first time instance is strictly greater than the second one.
        /// </summary>
        /// <param name="a">The first time instance.</param>
        /// <param name="b">The second time instance.</param>
        /// <returns>True if the first time instance is strictly greater than the second one, false otherwise.</returns>
        public static bool operator >(TimeData a, TimeData b)
        {
            return a.CompareTo(b) == 1;
        }

        /// <summary>
        /// Checks whether the first time instance is greater than or equal to the second one.
        /// </summary>
        /// <param name="a">The first time instance.</param>
        /// <param name="b">The second time instance.</param>
        /// <returns>True if the first time instance is greater than or equal to the second one, false otherwise.</returns>
        public static bool operator >=(TimeData a, TimeData b)
        {
            int result = a.CompareTo(b);
            return result == 1 || result == 0;
        }
        #endregion
    }
}
