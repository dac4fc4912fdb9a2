/*
 * Keeps one channel's viewer counts per audience category over time. AddData stores today's
 * samples minute by minute in Watchers, raises rise/fall game events when counts differ from the
 * previous minute and tracks record totals. EndOfDay folds today's samples into 30-minute averages
 * in pastWatchers and then clears Watchers. Every GetCount read goes through GetCollection, which
 * takes the exact minute from Watchers when present and otherwise the 30-minute bucket from
 * pastWatchers.
 */
namespace Seltalia.Crazytv.GameState
{
  using System;
  using Seltalia.Crazytv.GameState.GameEvents;
  using Seltalia.Crazytv.GameState.GameEvents.Conditions;

  using Seltalia.Crazytv.GameSystem;
  using Seltalia.Crazytv.GameSystem.Network;
  using Seltalia.Crazytv.GameSystem.Types;

  using Enum = Seltalia.Util.Enum<AudienceCategory>;


  [Serializable]
  public class WatchStats : GameObject
  {
    /// <summary>
    /// Step sizes for range queries: the current work day is stepped per sample, earlier days in
    /// the 30-minute buckets that EndOfDay writes.
    /// </summary>
    public static readonly TimeData TodayStatsInterval = new TimeData(0, 1);
    public static readonly TimeData PastStatsInterval = new TimeData(0, 30);

    protected readonly NetworkNestedDictionary<DayTimeData, AudienceCategory, long> pastWatchers;
    protected readonly NetworkNestedDictionary<DayTimeData, AudienceCategory, long> Watchers;

    protected readonly NetworkVar<long> maxWatchers;
    protected readonly NetworkVar<long> maxIntellectuals;

    [Network(isNetworked = false)]
    protected Station station;

    public long MaxWatchers { get { return (long)maxWatchers; } }
    public long MaxIntellectuals { get { return (long)maxIntellectuals; } }



    public WatchStats(Station station)
    {
      this.station = station;
    }

    public WatchStats(int objectId) : base(objectId)
    {
    }

    public void AddData(DayTimeData time, WatchData watchData)
    {
      // d is the previous minute, whose stored counts decide below whether a change event is
      // raised.
      DayTimeData d = GameData.Instance.OnAirDayCalculator.Subtract(time, TimeData.OneMinute);

      // Adding the outer key first means this minute is found in Watchers even if every category
      // count is zero.
      Watchers.Add(time);

      long lastCount = GetCount(d);
      long c = watchData.GetCount();
      if (c != lastCount)
      {
        GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this.station, Condition_Rise_Fall.CreateForAudienceValue((int)c, true)));
        GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this.station, Condition_Rise_Fall.CreateForAudiencePercentage(watchData.GetShare(), true)));
      }



      foreach (AudienceCategory ac in Enum.GetValues())
      {
        lastCount = GetCount(d, ac);
        c = watchData.GetCountOf(ac);
        // Zero counts are not stored; a missing entry reads as 0 through GetCount.
        if (c != 0)
        {
          Watchers.AddOrChangeInnerData(time, ac, c);
        }
        
        if (c != lastCount)
        {
          GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this.station, Condition_Rise_Fall.CreateForAudienceValue((int)c, ac)));
          GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this.station, Condition_Rise_Fall.CreateForAudiencePercentage(watchData.GetShare(ac), ac)));
        }
      }

      // Record values only grow here, and EndOfDay leaves them untouched.
      if (MaxWatchers < watchData.GetCount())
      {
        maxWatchers.Set(watchData.GetCount());
      }

      if (MaxIntellectuals < watchData.GetCountOf(AudienceCategory.Intellectual))
      {
        maxIntellectuals.Set(watchData.GetCountOf(AudienceCategory.Intellectual));
      }
    }

    public long GetCount(DayTimeData time)
    {
      NetworkNestedDictionary<DayTimeData, AudienceCategory, long> cl = GetCollection(ref time);

      if (!cl.ContainsOuterKey(time))
      {
        return 0;
      }

      long count = 0;
      foreach (long i in cl[time].Values)
      {
        int t = (int)i;
        count += t;
      }

      return count;
    }

    public long GetCount(DayTimeData time, AudienceCategory audience)
    {
      NetworkNestedDictionary<DayTimeData, AudienceCategory, long> cl = GetCollection(ref time);

      if (!cl.ContainsOuterKey(time) || !cl[time].ContainsKey(audience))
      {
        return 0;
      }

      return cl[time][audience];
    }

    /// <summary>
    /// A category listed twice among the advertisement's target audiences is counted twice; null
    /// gives 0.
    /// </summary>
    public long GetCount(DayTimeData time, Advertisement advertisement)
    {
      if (advertisement == null)
      {
        return 0;
      }
      long count = 0;
      foreach (AudienceCategory ac in advertisement.TargetAudiences)
      {
        count += GetCount(time, ac);
      }
      return count;
    }

    /// <summary>
    /// Returns Watchers if it holds this exact time; otherwise rounds the minute down to a multiple
    /// of 30 through the ref parameter and returns pastWatchers, e.g. 14:47 becomes 14:30. Only the
    /// calling method's local copy of the time changes.
    /// </summary>
    private NetworkNestedDictionary<DayTimeData, AudienceCategory, long> GetCollection(ref DayTimeData t)
    {
      if (Watchers.ContainsOuterKey(t))
      {
        return Watchers;
      }

      int gb = t.Time.Minute % 30;
      t = new DayTimeData(t.Day, t.Time.Hour, t.Time.Minute - gb);
      return pastWatchers;
    }

    private TimeData GetIntervall(int day)
    {
      return day == Game.Instance.Time.WorkDay ? TodayStatsInterval : PastStatsInterval;
    }

    /// <summary>
    /// Highest total between the two times, both inclusive; returns 0 when startTime is after
    /// endTime.
    /// </summary>
    public long GetMaximumCount(DayTimeData startTime, DayTimeData endTime)
    {
      long res = 0;
      for (DayTimeData i = startTime; i <= endTime; i = DayTimeCalculator.StandardCalculator.Add(i, GetIntervall(i.Day)))
      {
        long val = GetCount(i);
        if (res < val)
        {
          res = val;
        }
      }

      return res;
    }
    public long GetMaximumCount(DayTimeData startTime, DayTimeData endTime, AudienceCategory audience)
    {
      long res = 0;
      for (DayTimeData i = startTime; i <= endTime; i = DayTimeCalculator.StandardCalculator.Add(i, GetIntervall(i.Day)))
      {
        long val = GetCount(i, audience);
        if (res < val)
        {
          res = val;
        }
      }

      return res;
    }

    /// <summary>
    /// Averages only samples up to the current time, so a range reaching into the future is not
    /// diluted by empty slots; e.g. 100, 101 and 103 give 101 after truncation. No samples gives 0.
    /// </summary>
    public int GetAverageCount(DayTimeData startTime, DayTimeData endTime)
    {
      long sum = 0;
      int count = 0;
      DayTimeData now = Game.Instance.Time.GetCurrentDayTimeData();
      for (DayTimeData i = startTime; i <= endTime && i <= now; i = DayTimeCalculator.StandardCalculator.Add(i, GetIntervall(i.Day)))
      {
        sum += GetCount(i);
        count++;
      }
      if (count == 0)
      {
        return 0;
      }
      return (int)(((float)sum) / count);
    }

    public int GetAverageCount(DayTimeData startTime, DayTimeData endTime, AudienceCategory audience)
    {
      long sum = 0;
      int count = 0;
      DayTimeData now = Game.Instance.Time.GetCurrentDayTimeData();
      for (DayTimeData i = startTime; i <= endTime && i <= now; i = DayTimeCalculator.StandardCalculator.Add(i, GetIntervall(i.Day)))
      {
        sum += GetCount(i, audience);
        count++;
      }
      if (count == 0)
      {
        return 0;
      }
      return (int)(((float)sum) / count);
    }

    // Für Sammycounting
    internal long GetIncorrectCount(DayTimeData startTime, DayTimeData endTime)
    {
      // Adds up every category's count at each step instead of averaging, so a longer range gives
      // a larger result.
      long sum = 0;

      DayTimeData now = Game.Instance.Time.GetCurrentDayTimeData();
      for (DayTimeData i = startTime; i <= endTime && i <= now; i = DayTimeCalculator.StandardCalculator.Add(i, GetIntervall(i.Day)))
      {
        foreach (AudienceCategory category in System.Enum.GetValues(typeof(AudienceCategory)))
        {
          sum += GetCount(i, category);
        }
      }
      return sum;
    }


    /// <summary>
    /// For each 30-minute window from the on_air_start hour until the end_hour modifier, stores the
    /// per-category average under the window's start; both window ends are included. Watchers is
    /// cleared only afterwards because these averages still read it.
    /// </summary>
    public void EndOfDay()
    {
      DayTimeData startTime = new DayTimeData(Game.Instance.Time.WorkDay, (int)Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), 0);

      while(startTime.Time.Hour < Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour))
      {
        DayTimeData endTime = GameData.Instance.OnAirDayCalculator.Add(startTime, new TimeData(0, 30));
        foreach (AudienceCategory category in Enum.GetValues())
        {
          pastWatchers.AddOrChangeInnerData(startTime, category, GetAverageCount(startTime, endTime, category));
        }
        startTime = endTime;
      }

      Watchers.Clear();
    }
  }
}
