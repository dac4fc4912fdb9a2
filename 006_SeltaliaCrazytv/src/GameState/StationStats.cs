/*
 * Collects one station's statistics as a networked game object: today's day stats, running money
 * stats, per-day watch totals, per-channel WatchStats, per-category image history and the sammy
 * count. The station constructor seeds these from the station. IncreaseMoney and DecreaseMoney
 * record each transaction both in today's stats and in MoneyStats. DoEndOfDayCalculation totals
 * the day from that income and outgo and from the channels' WatchStats averages, adds public fee
 * income, logs the bank balance and carries the sammy total into a new day entry.
 */
namespace Seltalia.Crazytv.GameState
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using Seltalia.Crazytv.GameActions.ServerToClient;
  using Seltalia.Crazytv.GameSystem;
  using Seltalia.Crazytv.GameSystem.Network;
  using Seltalia.Crazytv.GameSystem.Types;
  using Seltalia.Crazytv.GameState.GameEvents.Conditions;
  using Seltalia.Crazytv.GameState.GameEvents;
  using Seltalia.Util.Calculation;


  using Enum = Seltalia.Util.Enum<AudienceCategory>;

  [Serializable]
  public class StationStats : GameObject
  {
    protected readonly NetworkVar<StationDayStats> statsOfToday;

    public readonly NetworkDictionary<int, float> MarketShare; // Dictionary<Day, MarketShare>;

    public readonly NetworkDictionary<int, int> DayWatchAmount;

    protected readonly NetworkVar<MoneyStats> moneyStats;

    /// <summary>
    /// sammyCount holds one running total per day, starting with day 0; the last entry is the
    /// current total, which AwardSammy increments and DoEndOfDayCalculation copies forward.
    /// </summary>
    protected readonly NetworkList<int> sammyCount;
    protected readonly NetworkList<TelecastType> sammyTypes;


    public readonly NetworkDictionary<Channel, WatchStats> WatchStats = new NetworkDictionary<Channel, WatchStats>();

    /// <summary>
    /// Image maps each category except MassMarket to work day and image value; the constructor
    /// seeds day 0 from the station and AddImageValue adds later days.
    /// </summary>
    public readonly NetworkNestedDictionary<AudienceCategory, int, int> Image;
    public readonly NetworkNestedDictionary<AudienceCategory, int, int> ImageDifference;

    #region Naked Objects Properties
    public StationDayStats StatsOfToday { get { return (StationDayStats)statsOfToday; } }

    protected readonly NetworkVar<Station> station;
    protected Station Station { get { return (Station)station; } }

    public MoneyStats MoneyStats { get { return (MoneyStats)moneyStats; } }

    public ReadOnlyCollection<TelecastType> SammyTypes { get { return sammyTypes.AsReadOnly(); } }
    #endregion

    public StationStats(int objectId) : base(objectId)
    {
    }

    /// <summary>
    /// Only channels the station has now get WatchStats here; channels added later go through
    /// AddChannel.
    /// </summary>
    public StationStats(Station station)
    {
      this.station.Set(station);

      statsOfToday.Set(new StationDayStats(station));
      moneyStats.Set(new MoneyStats(station));

      foreach (Channel chan in station.Channels)
      {
        AddChannel(chan);
      }

      foreach (AudienceCategory ac in System.Enum.GetValues(typeof (AudienceCategory)))
      {
        if (ac != AudienceCategory.MassMarket)
        {
          Image.Add(ac);
          Image.AddOrChangeInnerData(ac, 0, station.Image[ac]);
          ImageDifference.Add(ac);
        }
      }

      sammyCount.Add(0);
    }

    public void AdvertisementSucceeded()
    {
      StatsOfToday.AdvertisementSuccessCount++;
    }

    internal void IncreaseMoney(int value, MoneyIncreaseReason reason)
    {
      StatsOfToday.Income[reason] += value;
      if (reason == MoneyIncreaseReason.AdvertisementSigned)
      {
        StatsOfToday.AdvertisementCount++;
      }
      MoneyStats.AddIncome(value, reason);
    }

    internal void DecreaseMoney(int value, MoneyDecreaseReason reason)
    {
      StatsOfToday.Outgo[reason] += value;
      if (reason == MoneyDecreaseReason.AdvertisementFailed)
      {
        StatsOfToday.AdvertisementFailCount++;
      }
      MoneyStats.AddOutgo(value, reason);
    }

    public void DoEndOfDayCalculation()
    {
      int workDay = Game.Instance.Time.WorkDay;

      // Erstmal die Einnahmen und Ausgaben wieder ausrechnen
      StatsOfToday.MoneyDifference = 0;

      // MoneyDifference is rebuilt from scratch as total income minus total outgo, e.g. 5000
      // income and 3200 outgo give 1800.
      foreach (int value in StatsOfToday.Income.Values)
      {
        StatsOfToday.MoneyDifference += value;
      }
      foreach (int value in StatsOfToday.Outgo.Values)
      {
        StatsOfToday.MoneyDifference -= value;
      }

      // Marktanteil-Berechnung
      SortedList<AudienceCategory, int> sl = new SortedList<AudienceCategory, int>();
      // Today's total starts at zero and collects every category's telecast counts below; the
      // public fee income is based on it.
      DayWatchAmount.Add(workDay, 0);

      foreach (AudienceCategory ac in Station.Image.Keys)
      {
        if (ac != AudienceCategory.MassMarket)
        {
          StatsOfToday.Watchers.Add(ac, 0);
          sl.Add(ac, 0);
          foreach (Channel chan in Station.Channels)
          {
            // Anzahl Zuschauer
            foreach (ScheduledTelecast sched in chan.ScheduleOfToday.GetTelecastsIterator())
            {
              // Average viewers of this category over the telecast's slots, from its start slot to
              // the slot just after it ends, turned into times through the schedule's slot
              // stepper.
              int count = WatchStats[chan].GetAverageCount(new DayTimeData(workDay, Schedule.SlotStepper.SetStep(sched.StartSlot).Position),
                new DayTimeData(workDay, Schedule.SlotStepper.SetStep(sched.StartSlot + sched.Slots).Position), ac);
              sl[ac] += count;
              DayWatchAmount[workDay] += count;

              // The doubling for a movie whose novelty equals its rating value reaches only
              // StatsOfToday.Watchers: sl and DayWatchAmount already got the plain count, so 1000
              // viewers add 1000 there and 2000 to Watchers.
              if (sched.Telecast.TopLevelCategory == TelecastType.Movie && sched.Telecast.Rating.Novelty == sched.Telecast.Rating.Value)
              {
                count *= 2; // Wenns den Film noch nicht gibts, den noch interessanter machen.
              }
              StatsOfToday.Watchers[ac] += count;
            }
          }
        }
      }

      // Geldverdienung
      if (Station.IsPublic)
      {
        int totalMaxWatcherPotential = 0;
        int totalExpected = 0;
        foreach (AudienceCategory c in System.Enum.GetValues(typeof (AudienceCategory)))
        {
          if (c != AudienceCategory.MassMarket)
          {
            totalMaxWatcherPotential += GameSettings.Instance.ViewerConfigInterval[c].Max;
            totalExpected += GameSettings.Instance.ViewerCount[c];
          }
        }

        // Income is the summed maximum viewer potential over the summed expected viewers, times
        // the fee factor modifier, the station count and today's watch amount. For example 2000
        // over 1000 gives 2, and with factor 0.01, 4 stations and 50000 viewers the income is
        // 4000.
        int income = (int) Math.Round((float)totalMaxWatcherPotential/ (float)totalExpected  * Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.gez_factor)* Game.Instance.Stations.Count *DayWatchAmount[workDay]);
        StatsOfToday.GEZIncome = income ;
        Station.IncreaseMoney(StatsOfToday.GEZIncome, MoneyIncreaseReason.Undefined);
        // MoneyDifference was summed before this income existed, so it is added here separately.
        StatsOfToday.MoneyDifference += StatsOfToday.GEZIncome;
      }

      // Bankkontostand in Moneystats updaten
      MoneyStats.BankStatement.Add(new DayTimeData(workDay + 1), Station.Money);


      // Categories are visited in sorted order and the choice switches only on a strictly larger
      // total, so on a tie the audience already stored stays most important.
      foreach (AudienceCategory ac in sl.Keys)
      {
        if (sl[ac] > sl[StatsOfToday.MostImportantAudience])
        {
          StatsOfToday.MostImportantAudience = ac;
        }
      }

      // The next day's entry starts at today's total, so later awards count on top of it.
      sammyCount.Add(sammyCount[sammyCount.Count - 1]);
    }

    /// <summary>
    /// Sums per-minute counts over all channels for every one-minute step of the on-air day before
    /// the current step; the current minute itself is not included.
    /// </summary>
    public long GetWatchCountFromStartToNow()
    {
      long watchers = 0;

      IntervallStepperDayTimeData sd = new IntervallStepperDayTimeData(DayTimeData.CreateFromMinutes(1), GameData.Instance.OnAirDayCalculator);
      int currentStepIndex = sd.SetPosition(Game.Instance.Time.GetCurrentDayTimeData()).Step;

      foreach (Channel chan in Station.Channels)
      {
        for (int i = 0; i < currentStepIndex; i++)
        {
          watchers += WatchStats[chan].GetCount(sd.SetStep(i).Position);
        }
      }

      return watchers;
    }

    public long GetWatchCountFromStartToNow(AudienceCategory audience)
    {
      long watchers = 0;

      // Wieviele Zuschauer haben bis jetzt zugeschaut
      IntervallStepperDayTimeData sd = new IntervallStepperDayTimeData(DayTimeData.CreateFromMinutes(1), GameData.Instance.OnAirDayCalculator);
      int currentStepIndex = sd.SetPosition(Game.Instance.Time.GetCurrentDayTimeData()).Step;

      foreach (Channel chan in Station.Channels)
      {
        for (int i = 0; i < currentStepIndex; i++)
        {
          watchers += WatchStats[chan].GetCount(sd.SetStep(i).Position, audience);
        }
      }

      return watchers;
    }

    public int SammyCountTotal {
      get { return sammyCount[sammyCount.Count - 1]; }
    }

    public void AwardSammy(TelecastType telecastType)
    {
      sammyCount[sammyCount.Count - 1]++;
      sammyTypes.Add(telecastType);

      Game.Instance.SendMultipleAddressMessage(Station.Players, new RedistributeSammiesToExecutiveMessage(Station));
    }

    /// <summary>
    /// Day 0 and an empty list give 0; other days are clamped to the recorded range, so with
    /// entries 0, 1, 1, 3 day 10 reads 3 and a negative day reads the day 0 entry.
    /// </summary>
    public int GetSammyCount(int day)
    {
      if (day == 0 || sammyCount.Count == 0)
      {
        return 0;
      }
      return sammyCount[MathHelper.MinMax(0, day, sammyCount.Count - 1)];
    }

    public void AddChannel(Channel chan)
    {
      if (!WatchStats.ContainsKey(chan))
      {
        WatchStats.Add(chan, new global::Seltalia.Crazytv.GameState.WatchStats(Station));
      }
    }

    /// <summary>
    /// Stores the station's current image for the category under today's work day, replacing any
    /// value already stored for that day.
    /// </summary>
    internal void AddImageValue(AudienceCategory ac)
    {
      Image.AddOrChangeInnerData(ac, Game.Instance.Time.WorkDay, Station.Image[ac]);
    }

    /// <summary>
    /// Averages all categories' image values for the day with integer division, e.g. 50 and 55 give
    /// 52. If no category has a value for that day, earlier days are tried until one has values or
    /// day 0 has been checked; 0 is returned if none do.
    /// </summary>
    internal int GetAverageImage(int day)
    {
      int img = 0;
      int sl = 0;
      do
      {
        foreach (AudienceCategory ac in Enum.GetValues())
        {
          if (Image.ContainsOuterKey(ac) && Image.ContainsInnerKey(ac, day))
          {
            img += Image[ac][day];
            sl++;
          }
        }
        day--;
      }
      while (sl == 0 && day >= 0);

      if (sl == 0)
      {
        return 0;
      }

      return img / sl;

    }
  }
}
