/*
 * Abstract base for broadcastable programs, holding networked duration, category, name, logo,
 * rating, target audiences and state flags. Setting TopLevelCategory adds each audience category
 * whose interest in this telecast reaches INTEREST_THRESHOLD. Novelty changes over game time.
 * BroadcastEnds lowers it and queues one regain per point lost. ReleaseFromProduction queues a
 * loss that re-queues itself, plus a regain, for as long as novelty keeps falling. Equality uses
 * ObjectId or the telecast name, and Clone rebuilds copies of Movie, Series and Show only.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using static Seltalia.MudTV.AseParser.Film;
using Seltalia.Util;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Util.Calculation;

namespace Seltalia.Crazytv.GameState
{
  [Serializable]
  public abstract class Telecast : GameObject
  {
    #region fields

    public const int TOP_LEVEL_CATEGORIES_COUNT = 4;

    /// <summary>
    /// Minimum interest an audience category needs to be added to TargetAudiences.
    /// </summary>
    public const float INTEREST_THRESHOLD = 0.75f;

    #region network fields

    protected readonly NetworkVar<int> duration;

    protected readonly NetworkVar<TelecastType> topLevelCategory;

    protected readonly NetworkVar<TelecastSerial> serial;

    protected readonly NetworkVar<TelecastName> telecastName;

    /// <summary>
    /// This alsoe serves as an image to explain what kind of shows this station offers
    /// </summary>
    protected readonly NetworkVar<string> logoMaterial;

    protected readonly NetworkVar<Rating> rating;

    protected readonly NetworkVar<bool> isAtAuction;

    protected readonly NetworkVar<bool> isPostProduced;

    protected readonly NetworkList<AudienceCategory> targetAudiences;

    protected readonly NetworkVar<FilmInfo> filmInfo;

    protected readonly NetworkVar<bool> isTemp;
    #endregion

    #region other fields
    /// <summary>
    /// These hold the time of the latest queued gain and loss, and they are not networked. Each one
    /// is cleared when the event at that time fires, so the next event is scheduled from the
    /// current time (gain) or the next slot (loss) rather than after a pending one.
    /// </summary>
    private DayTimeData? lastNoveltyGainTime;
    private DayTimeData? lastNoveltyLossTime;


    #endregion

    #endregion

    #region gamestate methods

    public Telecast(int objectId)
      : base(objectId)
    {
    }

    /// <summary>
    /// Runs CommonInit with registration on, so the initial Rating is registered.
    /// </summary>
    protected Telecast()
    {
      CommonInit(true);
    }

    protected Telecast(bool register)
      : base(register)
    {
      CommonInit(register);
    }

    protected void CommonInit(bool register)
    {
      // Every telecast starts at rating 0 with novelty 0 until a subclass or caller sets it.
      rating.Set(new Rating(0, 0, register));
      isAtAuction.Set(false);
    }

    public void ReleaseFromProduction()
    {
      // Starts the self-repeating novelty-loss chain.
      RegisterNoveltyLoseTime();
    }
    #endregion

    #region utils
    private void InitializeTargetAudiences()
    {
      foreach (AudienceCategory cat in Enum.GetValues(typeof (AudienceCategory)))
      {
        // Categories already present are skipped, so repeated calls add no duplicates, and none
        // are ever removed here.
        if (!TargetAudiences.Contains(cat) && GameData.Instance.GenreData.GetInterest(cat, this) >= Telecast.INTEREST_THRESHOLD)
        {
          TargetAudiences.Add(cat);
        }
      }
    }
    #endregion

    #region properties

    public int Duration
    {
      get { return duration; }
      set { duration.Set(value); }
    }

    public TelecastType TopLevelCategory
    {
      get { return topLevelCategory; }

      set
      {
        topLevelCategory.Set(value);
        // Storing the category first matters, because the audience interest lookup runs on the
        // updated telecast.
        InitializeTargetAudiences();
      }
    }

    public TelecastSerial Serial
    {
      get { return serial; }
    }

    public override string ToString()
    {
      // Naming order: an episode name from the serial, then the base name, then a fallback built
      // from the type and ObjectId.
      if (Serial != null)
        return Serial.GetEpisodeNameOf(this);

      if (TelecastName != null)
        return this.TelecastName.GetBaseName();
      
      return "Unnamed telecast " + GetType().Name + " " + ObjectId;
    }

    public TelecastName TelecastName
    {
      get { return telecastName; }
      set { telecastName.Set(value); }
    }

    public string LogoMaterial
    {
      get { return logoMaterial; }
      set { logoMaterial.Set(value); }
    }

    public Rating Rating
    {
      get { return rating; }

      protected set
      {
        // Disposes the previous rating before the new one is stored; Clone relies on this when it
        // replaces its constructor-made rating.
        if (Rating != null) Rating.Dispose();
        rating.Set(value);
      }
    }

    public bool IsAtAuction
    {
      get { return isAtAuction; }
      set { isAtAuction.Set(value); }
    }

    public int Price
    {
      get
      {
        // News has a base price of 0. At auction, the price is scaled by a factor interpolated
        // between the min and max auction factors, weighted by a value derived from ObjectId.
        int value = TopLevelCategory == TelecastType.News ? 0 : GameData.Instance.PriceData.GetTelecastPrice(Rating, TopLevelCategory);

        if (isAtAuction)
          value = (int)Math.Round(value * MathHelper.Lerp(Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.auction_price_factor_min),
                                                          Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.auction_price_factor_max),
                                                          MathHelper.GetByteAsMultiplier(Seltalia.Util.Random.Project(ObjectId))));

        if (TopLevelCategory == TelecastType.Series)
        {
          // Reading Price on a series starts its serial if none exists. The price is then
          // multiplied by the remaining episodes plus one; for example, max 10 and count 3 give
          // ×8.
          StartSerial(Series.GetRandomEpisodeCount(true));
          value *= Serial.MaxEpisodeCount - Serial.Count + 1;
        }

        return MathHelper.Round(value, GameData.Instance.SignificantDigits);
      }
    }

    public bool IsPostProduced
    {
      get { return isPostProduced; }
      set { isPostProduced.Set(value); }
    }

    public NetworkList<AudienceCategory> TargetAudiences
    {
      get { return targetAudiences; }
      set { targetAudiences.Set(value); }
    }

    public FilmInfo FilmInfo
    {
      get { return filmInfo; }
      set { filmInfo.Set(value); }
    }

    public bool IsTemp
    {
      get { return isTemp; }
      set { isTemp.Set(value); }
    }
    #endregion

    #region operators

    public static bool operator ==(Telecast program1, Telecast program2)
    {
      // Two nulls are equal, and null is never equal to an instance.
      if ((object)program1 == null)
        return (object)program2 == null;

      return program1.Equals(program2);
    }

    public static bool operator !=(Telecast program1, Telecast program2)
    {
      return !(program1 == program2);
    }
    #endregion

    #region standard methods

    protected override void Dispose(bool isDisposing)
    {
      if (isDisposing)
      {
        Rating.Dispose();
      }

      base.Dispose(isDisposing);
    }

    public void StartSerial(int maxEpisodeCount)
    {
      // Only the first call creates the serial; later calls, including those from Price, change
      // nothing.
      if (Serial != null) return;
      serial.Set((new TelecastSerial(this, maxEpisodeCount)));
    }

    public override bool Equals(object obj)
    {
      // The object overload matches on ObjectId only. The typed overload below, which operator ==
      // uses, also accepts equal telecast names.
      return (obj is Telecast) && (ObjectId == (obj as Telecast).ObjectId);
    }

    public bool Equals(Telecast program)
    {
      return !ReferenceEquals(program, null) &&
             (ReferenceEquals(this, program) ||
              (ObjectId == program.ObjectId) ||
              (TelecastName != null && TelecastName == program.TelecastName));
    }

    public override int GetHashCode()
    {
      // Uses the name's hash when a name exists, otherwise the ObjectId hash.
      return (TelecastName != null) ? TelecastName.GetHashCode() : ObjectId.GetHashCode();
    }
    #endregion

    #region Meine "events" (operationen)

    public virtual void StartTelecast(Station station)
    {

      // A fine applies only when this telecast matches the forbidden category, the work day is
      // after day 1, and the station's first player is not AI. The fine is deducted, and a
      // ban-ignored event is raised for the station.
      if (Game.Instance.MediaManager.ForbiddenCategory != null
          && Game.Instance.MediaManager.ForbiddenCategory.Equals(this)
          && Game.Instance.Time.WorkDay > 1
          && !(station.Players[0] is AiPlayer))
      {
        int fine = (int)Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.forbidden_format_fine);
        station.DecreaseMoney(fine, MoneyDecreaseReason.ForbiddenFormat);
        GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(station, new Condition_Event(GameEvents.Parameters.Param_Custom.EVENT_BAN_IGNORED, fine, this)));
      }
    }

    public virtual void BroadcastEnds(Channel chan)
    {
      // Novelty drops by the per-broadcast loss for the category, clamped at 0, and one regain is
      // queued for each point actually lost. For example, novelty 3 with a loss of 2 becomes 1 and
      // queues 2 regains.
      int newNovelty = Math.Max(0, Rating.Novelty - GameData.Instance.TelecastTypeData.GetNoveltyLossPerBroadcast(TopLevelCategory));
      
      //Entnovelisierung wird gequeuet
      for (int i = 0; i < Rating.Novelty - newNovelty; i++)
        RegisterNoveltyGainTime();

      Rating.Novelty = newNovelty;
    }

    private void RegisterNoveltyGainTime()
    {
      DayTimeData? differenceToWaitTime = GameData.Instance.TelecastTypeData.GetNoveltyGainDuration(TopLevelCategory);

      // A category with no gain duration never regains novelty.
      if (!(differenceToWaitTime.HasValue))
        return;

      // Each new gain is placed one duration after the last queued gain, or after now if none is
      // pending, so several gains are spaced out rather than firing together.
      differenceToWaitTime = DayTimeCalculator.StandardCalculator.Add(differenceToWaitTime.Value,
        (lastNoveltyGainTime.HasValue) ? lastNoveltyGainTime.Value : Game.Instance.Time.GetCurrentDayTimeData());

      lastNoveltyGainTime = differenceToWaitTime;
      Game.Instance.Time.ControlledServerUpdater.Add(
        differenceToWaitTime.Value, GainNovelty);
    }

    private void RegisterNoveltyLoseTime()
    {
      DayTimeData? differenceToWaitTime = GameData.Instance.TelecastTypeData.GetNoveltyLossDuration(TopLevelCategory);

      if (!(differenceToWaitTime.HasValue))
        return;

      // Losses are chained the same way, starting from the next slot when none is pending.
      differenceToWaitTime = DayTimeCalculator.StandardCalculator.Add(differenceToWaitTime.Value,
        (lastNoveltyLossTime.HasValue) ? lastNoveltyLossTime.Value : Game.Instance.Time.GetNextSlotDayTime());

      lastNoveltyLossTime = differenceToWaitTime;
      Game.Instance.Time.ControlledServerUpdater.Add(
        differenceToWaitTime.Value, LoseNovelty);
    }

    private void GainNovelty(DayTimeData time)
    {
      // Clears the marker only if this was the latest queued gain; earlier gains in the chain
      // leave it set.
      if (lastNoveltyGainTime.HasValue && time == lastNoveltyGainTime.Value)
        lastNoveltyGainTime = null;
        
      // Novelty never rises above the rating value. The novelty event goes to the first station
      // whose archive holds this telecast.
      Rating.Novelty = Math.Min(Rating.Value, Rating.Novelty + 1);
      foreach(Station stat in Game.Instance.Stations)
        if (stat.ArchiveTelecasts.Contains(this)){
          GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(stat, new Condition_Novelty(this)));
          break;
        }
    }

    private void LoseNovelty(DayTimeData time)
    {
      if (lastNoveltyLossTime.HasValue && lastNoveltyLossTime.Value == time)
        lastNoveltyLossTime = null;

      int newNovelty = Math.Max(0, Rating.Novelty - 1);

      // Another loss and a matching regain are queued only while novelty actually drops, so the
      // chain stops once it reaches 0.
      if (newNovelty < Rating.Novelty)
      {
        RegisterNoveltyLoseTime();
        RegisterNoveltyGainTime();
      }

      Rating.Novelty = newNovelty;

      // For news at 0 novelty, stations are visited in order. Each station whose archive lacks it
      // has it removed from its players' inventories and channel schedules. The first station
      // whose archive holds it raises the unpopular event, removes it from the archive and ends
      // the loop.
      if (newNovelty == 0 && this.TopLevelCategory == TelecastType.News)
      {
        foreach (Station stat in Game.Instance.Stations)
          if (stat.ArchiveTelecasts.Contains(this))
          {
            GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(stat, new Condition_Unpopular(this)));
            stat.ArchiveTelecasts.Remove(this);
            break;
          }
          else
          {
            foreach (Player player in stat.Players)
              if (player.Avatar.Inventory.Contains(this))
                player.Avatar.Inventory.Remove(this);

            foreach (Channel chan in stat.Channels)
            {
              foreach (Schedule sched in chan.ChannelSchedules)
              {
                foreach (ScheduledTelecast programmed in sched.GetTelecastsIterator())
                {
                  if (programmed.Telecast == this)
                    sched.RemoveTelecast(programmed.StartSlot, true);
                }
              }
            }
          }
      }
    }
    #endregion

    #region cloning
    public Telecast Clone()
    {
      Telecast telecast;
      // Only Movie, Series and Show can be cloned; any other category, including News, throws.
      switch (TopLevelCategory)
      {
        case TelecastType.Movie:
          telecast = new Movie(((Movie)this).Genre);
          break;
        case TelecastType.Series:
          telecast = new Series(((Series)this).Genre,true);
          break;
        case TelecastType.Show:
          telecast = new Show(((Show)this).Genre);
          break;
        default:
          throw new Exception("This Type of Telecast can not be cloned!");
      }

      telecast.duration.Set( this.Duration);
      telecast.isPostProduced.Set( this.IsPostProduced);
      telecast.logoMaterial.Set( this.LogoMaterial);
      telecast.telecastName.Set( this.TelecastName);
      // The clone gets its own Rating with the same value and novelty, and the setter disposes the
      // one its constructor made.
      telecast.Rating = new Rating(Rating.Value, Rating.Novelty);
      telecast.targetAudiences.Set( this.TargetAudiences);
      telecast.filmInfo.Set( this.FilmInfo);
      telecast.serial.Set( this.Serial);

      return telecast;
    }

    #endregion

    /// <summary>
    /// Returns -1 for telecasts with no genre; Movie overrides this with its genre value.
    /// </summary>
    internal virtual int GetGenreAsInt()
    {
      return -1;
    }
  }
}
