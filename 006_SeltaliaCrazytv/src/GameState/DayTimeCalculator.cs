namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Day arithmetic over a window from beginOfDay up to endOfDay, exclusive. Times inside the
    /// window run from beginOfDay up to endOfDay minus one minute.
    /// </summary>
    public class DayTimeCalculator
    {
        #region Properties

        /// <summary>
        /// The full 0:00 to 24:00 window, giving a day length of 1440 minutes.
        /// </summary>
        private static DayTimeCalculator standardCalculator = new DayTimeCalculator(
            new TimeData(0, 0), new TimeData(24, 0));

        public static DayTimeCalculator StandardCalculator
        {
            get { return standardCalculator; }
        }

        TimeData dayLength;
        public TimeData DayLength { get { return dayLength; } }

        TimeData beginOfDay;
        public TimeData BeginOfDay { get { return beginOfDay; } }

        TimeData endOfDay;

        #endregion

        #region Constructors

        public DayTimeCalculator(TimeData beginOfDay, TimeData endOfDay)
        {
            this.beginOfDay = beginOfDay;
            this.endOfDay = endOfDay;
            this.dayLength = endOfDay - beginOfDay;
        }

        /// <summary>
        /// Shifts the bounds so the given start and end are both treated as inclusive or exclusive.
        /// For example, 6:00 to 22:00 with both inclusive stores 6:00 to 22:01, a 961-minute day.
        /// </summary>
        public DayTimeCalculator(TimeData beginOfDay, TimeData endOfDay, bool dayContainsStartTime, bool dayContainsEndTime)
            : this(dayContainsStartTime ? beginOfDay : beginOfDay + TimeData.OneMinute,
            dayContainsEndTime ? endOfDay + TimeData.OneMinute : endOfDay)
        {

        }

        #endregion

        #region Add / Subtract / Multiply

        /// <summary>
        /// Addiert zwei DayTimeData-Instanzen.
        /// </summary>
        /// <param name="a">Der erste Summand</param>
        /// <param name="b">Der zweite Summand</param>
        /// <returns>Ergebnis der Addition</returns>
        public DayTimeData Add(DayTimeData a, DayTimeData b)
        {
            DayTimeData result = Add(a, b.Time);
            return new DayTimeData(result.Day + b.Day, result.Time);
        }
        /// <summary>
        /// Addiert zwei DayTimeData-Instanzen.
        /// </summary>
        /// <param name="a">Der erste Summand</param>
        /// <param name="b">Der zweite Summand</param>
        /// <returns>Ergebnis der Addition</returns>
        public DayTimeData Add(DayTimeData a, DayTimeData b, bool bothAffected)
        {
            // With bothAffected false, b's time is first made relative to beginOfDay. With true, b
            // is used unchanged.
            return Add(a, bothAffected ? b : new DayTimeData(b.Day, b.Time - beginOfDay));
        }
        /// <summary>
        /// Addiert einen TimeData zu einem DayTimeData.
        /// </summary>
        /// <param name="a">Der erste Summand</param>
        /// <param name="b">Der zweite Summand</param>
        /// <returns>Ergebnis der Addition</returns>
        public DayTimeData Add(DayTimeData a, TimeData b)
        {
            int day = 0;
            b += a.Time;
            // Each wrap past endOfDay moves one day forward. For example, with a 6:00 to 22:00
            // window, 21:00 plus 2:00 gives 23:00, which becomes 7:00 on the next day.
            while (b >= endOfDay)
            {
                b -= dayLength;
                day++;
            }

            return new DayTimeData(a.Day + day, b);
        }
        /// <summary>
        /// Addiert einen TimeData zu einem DayTimeData.
        /// </summary>
        /// <param name="a">Der erste Summand</param>
        /// <param name="b">Der zweite Summand</param>
        /// <returns>Ergebnis der Addition</returns>
        public DayTimeData Add(DayTimeData a, TimeData b, bool bothAffected)
        {
            // The bothAffected flag is ignored. b is always shifted relative to beginOfDay.
            return Add(a, b - beginOfDay);
        }
        /// <summary>
        /// Subtrahiert zwei DayTimeData-Instanzen.
        /// </summary>
        /// <param name="a">Der erste Summand</param>
        /// <param name="b">Der zweite Summand</param>
        /// <returns>Ergebnis der Subtraktion</returns>
        public DayTimeData Subtract(DayTimeData a, DayTimeData b)
        {
            DayTimeData result = Subtract(a, b.Time);
            return new DayTimeData(result.Day - b.Day, result.Time);
        }
        /// <summary>
        /// Subtrahiert zwei DayTimeData-Instanzen.
        /// </summary>
        /// <param name="a">Der erste Summand</param>
        /// <param name="b">Der zweite Summand</param>
        /// <returns>Ergebnis der Subtraktion</returns>
        public DayTimeData Subtract(DayTimeData a, DayTimeData b, bool bothAffected)
        {
            // The bothAffected flag is ignored, and b's time is always shifted.
            return Subtract(a, new DayTimeData(b.Day, b.Time - beginOfDay));
        }
        /// <summary>
        /// Subtrahiert einen TimeData von einem DayTimeData.
        /// </summary>
        /// <param name="a">Der erste Summand</param>
        /// <param name="b">Der zweite Summand</param>
        /// <returns>Ergebnis der Subtraktion</returns>
        public DayTimeData Subtract(DayTimeData a, TimeData b)
        {
            int day = 0;
            b = a.Time - b;
            // Each wrap below beginOfDay moves one day back, so the result stays inside the
            // window.
            while (b < beginOfDay)
            {
                b += dayLength;
                day++;
            }

            return new DayTimeData(a.Day - day, b);
        }
        /// <summary>
        /// Subtrahiert einen TimeData von einem DayTimeData.
        /// </summary>
        /// <param name="a">Der erste Summand</param>
        /// <param name="b">Der zweite Summand</param>
        /// <returns>Ergebnis der Subtraktion</returns>
        public DayTimeData Subtract(DayTimeData a, TimeData b, bool bothAffected)
        {
            return Subtract(a, b - beginOfDay);
        }
        /// <summary>
        /// Multipliziert eine DayTimeData-Instanz und einen Float.
        /// </summary>
        /// <param name="multiplier">Der Faktor mit dem multipliziert werden soll</param>
        /// <param name="time">Der zu multiplizierende Zeitwert</param>
        /// <returns>Das multiplizierte Zeitwert</returns>
        public DayTimeData Multiply(float multiplier, DayTimeData time)
        {
            // Converts to total minutes, scales, truncates and converts back. For example, 1.5
            // times 1 day 2:00 in the standard calendar is 3060 minutes, which gives day 2 at
            // 3:00.
            return CreateFromMinutes((int)(multiplier * GetMinutes(ref time)));
        }
        /// <summary>
        /// Multipliziert eine DayTimeData-Instanz und einen Float.
        /// </summary>
        /// <param name="multiplier">Der Faktor mit dem multipliziert werden soll</param>
        /// <param name="time">Der zu multiplizierende Zeitwert</param>
        /// <returns>Das multiplizierte Zeitwert</returns>
        public DayTimeData Multiply(float multiplier, DayTimeData time, bool isInDayScope)
        {
            return CreateFromMinutes((int)(multiplier * GetMinutes(ref time, isInDayScope)));
        }
        /// <summary>
        /// Multipliziert eine TimeData-Instanz und einen Float.
        /// </summary>
        /// <param name="multiplier">Der Faktor mit dem multipliziert werden soll</param>
        /// <param name="time">Der zu multiplizierende Zeitwert</param>
        /// <returns>Das multiplizierte Zeitwert</returns>
        public DayTimeData Multiply(float multiplier, TimeData time)
        {
            return CreateFromMinutes((int)(multiplier * GetMinutes(ref time)));
        }
        /// <summary>
        /// Multipliziert eine TimeData-Instanz und einen Float.
        /// </summary>
        /// <param name="multiplier">Der Faktor mit dem multipliziert werden soll</param>
        /// <param name="time">Der zu multiplizierende Zeitwert</param>
        /// <returns>Das multiplizierte Zeitwert</returns>
        public DayTimeData Multiply(float multiplier, TimeData time, bool isInDayScope)
        {
            return CreateFromMinutes((int)(multiplier * GetMinutes(ref time, isInDayScope)));
        }

        #endregion

        #region Other

        /// <summary>
        /// Gibt die Gesamtzeit in Minuten zurück. Zählt auch die Tage beachten.
        /// </summary>
        public int GetMinutes(DayTimeData value)
        {
            return GetMinutes(ref value, true);
        }
        /// <summary>
        /// Gibt die Gesamtzeit in Minuten zurück. Zählt auch die Tage beachten.
        /// </summary>
        public int GetMinutes(ref DayTimeData value)
        {
            return GetMinutes(ref value, true);
        }
        /// <summary>
        /// Gibt die Gesamtzeit in Minuten zurück. Zählt auch die Tage beachten.
        /// </summary>
        public int GetMinutes(DayTimeData value, bool isInDayScope)
        {
            return GetMinutes(ref value, isInDayScope);
        }
        /// <summary>
        /// Gibt die Gesamtzeit in Minuten zurück. Zählt auch die Tage beachten.
        /// </summary>
        public int GetMinutes(ref DayTimeData value, bool isInDayScope)
        {
            // Day scope counts minutes from beginOfDay. Otherwise the time's own minutes are
            // added.
            if (isInDayScope)
                return value.Day * dayLength.GetMinutes() + GetMinutes(value.Time);
            else
                return value.Day * dayLength.GetMinutes() + value.Time.GetMinutes();
        }
        /// <summary>
        /// Gibt die Zeit in Minuten zurück.
        /// </summary>
        public int GetMinutes(ref TimeData value)
        {
            return GetMinutes(ref value, true);
        }
        /// <summary>
        /// Gibt die Zeit in Minuten zurück.
        /// </summary>
        public int GetMinutes(TimeData value)
        {
            return GetMinutes(ref value, true);
        }
        /// <summary>
        /// Gibt die Zeit in Minuten zurück.
        /// </summary>
        public int GetMinutes(TimeData value, bool isInDayScope)
        {
            return GetMinutes(ref value, isInDayScope);
        }
        /// <summary>
        /// Gibt die Zeit in Minuten zurück.
        /// </summary>
        public int GetMinutes(ref TimeData value, bool isInDayScope)
        {
            if (isInDayScope)
                return (value - beginOfDay).GetMinutes();
            else
                return value.GetMinutes();
        }

        public DayTimeData CreateFromMinutes(int minutes)
        {
            int dayMinutes = dayLength.GetMinutes();
            // The float division truncates toward zero. Negative minutes therefore give day 0 with
            // a negative remainder, not the previous day.
            int day = (int)((float)minutes / dayMinutes);

            return new DayTimeData(day, new TimeData(0, minutes % dayMinutes) + beginOfDay);
        }

        public DayTimeData CreateFromDay(int day)
        {
            return new DayTimeData(day, beginOfDay);
        }

        /// <summary>
        /// Converts a time inside the window into an offset from beginOfDay. ShiftToSpecified
        /// undoes it.
        /// </summary>
        public TimeData ShiftToGlobal(TimeData time)
        {
            return time - beginOfDay;
        }

        public TimeData ShiftToSpecified(TimeData time)
        {
            return time + beginOfDay;
        }

        #endregion
    }
}
