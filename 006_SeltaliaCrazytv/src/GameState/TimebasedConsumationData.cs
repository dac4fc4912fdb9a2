/*
 * Holds, per audience category, the percentage of that audience watching at each half hour of the
 * day, read from audience_viewing.csv. The constructor first turns each time column header into
 * minutes since midnight. It then scans the on-air window taken from TechData to record each
 * audience's peak share as a fraction. GetConsumationPercentage interpolates between the half-hour
 * values of the current slot and the next one, and can scale the result by a daily event's
 * multiplier. MassMarket has no table entries and is answered with 1.
 */
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.IO;

namespace Seltalia.Crazytv.GameState {

    [Network(isNetworked = false)]
    public class TimebasedConsumationData {
        private Table table;
        /// <summary>
        /// Audience → minutes since midnight of each column header → whole-number percentage from
        /// the table; lookups floor times to a multiple of 30 before indexing.
        /// </summary>
        private IDictionary<AudienceCategory, IDictionary<int, int>> timebasedConsume;
        /// <summary>
        /// Peak share within the on-air window as a fraction; for example, a peak cell of 85 is
        /// stored as 0.85.
        /// </summary>
        private IDictionary<AudienceCategory, float> maxConsume;

        public TimebasedConsumationData() {
            table = GameSettings.Instance.LoadDataTable("audience_viewing.csv");

            timebasedConsume = new SortedList<AudienceCategory, IDictionary<int, int>>(System.Enum.GetValues(typeof(AudienceCategory)).Length);
            foreach(AudienceCategory ac in System.Enum.GetValues(typeof(AudienceCategory))){
                if(ac != AudienceCategory.MassMarket){
                    IDictionary<int,int> consumeValues = new SortedList<int, int>();
                    // Column 0 is skipped. Header text in row 0 must hold two-digit hours at
                    // characters 0–1 and minutes at 3–4, so 06:30 becomes 6*60+30 = 390; a
                    // repeated header makes Add throw.
                    for(int i=1; i<table.Columns; i++){
                        string column = table.GetString(i, 0);
                        int hours = int.Parse(column.Substring(0,2));
                        int minutes = int.Parse(column.Substring(3,2));
                        consumeValues.Add(hours*60+minutes, table.GetInt(column, ac.ToString()));
                    }
                    timebasedConsume.Add(ac, consumeValues);
                }
            }


            maxConsume = new SortedList<AudienceCategory, float>();
            // Window bounds in minutes; if end_hour is earlier than on_air_start the window
            // crosses midnight, so start 18 and end 2 give 1080 to 1560.
            int currentTime = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start) * 60;
            int endTime = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour) * 60;
            int minuteStep = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.minutes_per_slot);
            if (endTime < currentTime) endTime += 24 * 60;

            foreach(AudienceCategory ac in System.Enum.GetValues(typeof(AudienceCategory))){
                if(ac != AudienceCategory.MassMarket){
                    int max = 0;                    
                    // The loop starts one slot after the on-air start and stops before the end.
                    // Each time is floored to the half hour after wrapping so it matches a header.
                    for(int time=currentTime+minuteStep;time<endTime; time+=minuteStep){
                        // For example, time 1470 wraps to 30 and stays 30 after flooring, while
                        // 1545 wraps to 105 and floors to 90.
                        int overflowTime = time % (24*60);
                        int consume = timebasedConsume[ac][overflowTime - overflowTime % 30];
                        if(consume > max) max = consume;
                        // Stops scanning this audience once the peak reaches 100.
                        if(max == 100) break;
                    }
                    maxConsume.Add(ac, max * 0.01f);
                }
            }
        }

        public float GetConsumationPercentage(AudienceCategory audience, ref TimeData time, DailyEvent dailyEvent) {
            // The event multiplier applies only when an event exists and lists this audience;
            // otherwise the factor is 1 and the base value is returned unchanged.
            var currentWatchCountMultiplier = dailyEvent != null && dailyEvent.Audiences.Contains(audience) ? dailyEvent.CurrentWatchCountMultiplier : 1;
            var originalConsume  = GetConsumationPercentage(audience, ref time);

            return originalConsume*currentWatchCountMultiplier;
        }

        /// <summary>
        /// Overload for callers that cannot pass their TimeData by reference.
        /// </summary>
        public float GetConsumationPercentage(AudienceCategory audience, TimeData time) {
            return GetConsumationPercentage(audience, ref time);
        }

        public float GetConsumationPercentage(AudienceCategory audience, ref TimeData time) {

            if (audience == AudienceCategory.MassMarket) return 1;

            // Both sample points are wrapped into one day and floored to a half hour, so they hit
            // keys built from the headers as long as the CSV has a column for every half hour.
            int timeInMinutes1 = (time.GetMinutes()) % (24 * 60);
            float value1 = 0.01f * timebasedConsume[audience][timeInMinutes1 - timeInMinutes1 % 30];
            int timeInMinutes2 = (time.GetMinutes() + GameData.Instance.MinutesPerSlot)%(24*60);
            float value2 = 0.01f * timebasedConsume[audience][timeInMinutes2 - timeInMinutes2 % 30];

            // The factor is how far the time lies into its slot. With 30-minute slots, 18:10
            // rounds down to 18:00, giving 10/30 ≈ 0.33, so the result is a third of the way from
            // the 18:00 value to the 18:30 value (18:40 floored).
            TimeData roundedTime = TimeData.Round(time, new TimeData(0, GameData.Instance.MinutesPerSlot), RoundingMode.Floor);
            float factor = (float)(time.GetMinutes() - roundedTime.GetMinutes()) / GameData.Instance.MinutesPerSlot;

            //Value 1 + ( Factor * (Value2 - Value1))
            return value1 + (factor * (value2 - value1));
        }

        /// <summary>
        /// Builds a header-style string with the minutes floored to 00 or 30, prefixing a 0 when
        /// the hour is below 10 or 24 and above.
        /// </summary>
        private string GetColumnName(TimeData time) {
            string columnName = "";
            if (time.Hour < 10 || time.Hour >= 24) {
                columnName += "0";
            }
            if (time.Minute >= 30)
                time = new TimeData(time.Hour, 30);
            else
                time = new TimeData(time.Hour, 0);
            columnName += time.GetFormattedTimeString(TimeFormat.European);
            return columnName;
        }

        /// <summary>
        /// MassMarket has no entry in maxConsume and always gets 1.
        /// </summary>
        public float GetMaxConsume(AudienceCategory ac) {
            return (ac == AudienceCategory.MassMarket)?1:maxConsume[ac];
        }


    }
}
