using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Crazytv.GameState.JobFramework.Tasks;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState {

  /// <summary>
  /// This object is the domain object for a station (block in the hoover tower)
  /// </summary>
  [Serializable]
	[DebuggerDisplay("Station {NameId,nq} ({StationIndex,nq})")]
  public class Station : ElevatorStation, INamedSlotContainer
  {

    /// <summary>
    /// Index name of the list of employees
    /// </summary>
    public const string EMPLOYEES_LIST = "Employees";

    private int boughtTelecastCount;

    #region Network Data

    /// <summary>
    /// Value is true if the game on this station is over
    /// </summary>
    protected readonly NetworkVar<bool> isGameOver;

    /// <summary>
    /// Tells whether the station im- or exports, i.e. if he buys news on the auction
    /// </summary>
    protected readonly NetworkVar<bool> isPublic;

    /// <summary>
    /// Collection of all active research process items
    /// </summary>
    protected readonly NetworkList<string> activeResearchProcesses;

    /// <summary>
    /// Signals if the station is jammed. Can be caused by a sabotage
    /// </summary>
    protected readonly NetworkVar<bool> isJammed;

    /// <summary>
    /// All players (human or AI) currently in the game associated with this station
    /// </summary>
    protected readonly GameObjectList<Player> players;

    /// <summary>
    /// List of all advertising contracts for this broadcast
    /// </summary>
    protected readonly GameObjectList<AdvertisingContract> advertisingContracts;

    /// <summary>
    /// Archive for advertising contracts, i.e. all sold contracts appear here
    /// </summary>
    protected readonly GameObjectList<AdvertisingContract> archiveAdvertisingContracts;

    /// <summary>
    /// Archive for telecasts, i.e. all made telecasts appear here
    /// </summary>
    protected readonly ArchiveTelecasts archiveTelecasts;

    /// <summary>
    /// List of all sabotage actings
    /// </summary>
    protected readonly GameObjectList<Sabotage> sabotageList;

    /// <summary>
    /// Archive for concepts
    /// </summary>
    protected readonly GameObjectList<Concept> archiveConcepts;

    /// <summary>
    /// Collection of all channels if this station
    /// </summary>
    protected readonly GameObjectList<Channel> channels;

    /// <summary>
    /// Image of the station: key: affected population, value: rating (0-100)
    /// </summary>
    protected readonly NetworkDictionary<AudienceCategory, int> image;

    /// <summary>
    /// The officially announced stats of the station of yesterday
    /// </summary>
    protected readonly NetworkVar<StationStats> stats;

    /// <summary>
    /// Flag that shows if all workers of this station has left
    /// </summary>
    protected readonly NetworkVar<bool> employeesLeft;

    /// <summary>
    /// Volume of current credit taken up by the bank
    /// </summary>
    protected readonly NetworkVar<int> currentCreditVolume;

    /// <summary>
    /// Volume of upcomming credit to be taken up by the bank
    /// </summary>
    protected readonly NetworkVar<int> nextCreditVolume;

    /// <summary>
    /// Volume of current investment in the bank
    /// </summary>
    protected readonly NetworkVar<int> currentInvestmentVolume;

    /// <summary>
    /// Volume of upcomming investment to be transfered in the bank
    /// </summary>
    protected readonly NetworkVar<int> nextInvestmentVolume;

    /// <summary>
    /// Delegate that lets a client decrease the money of this station
    /// </summary>
    protected readonly NetworkVar<ClientToServerDelegate_Int32_Int32> decreaseMoney;

    /// <summary>
    /// Logo that was selected by the player
    /// </summary>
    protected readonly NetworkVar<string> tv_logo;

    /// <summary>
    /// Index of the station, used to find the matching script
    /// </summary>
    protected readonly NetworkVar<int> stationIndex;

    /// <summary>
    /// Name id of the station and its campaign content
    /// </summary>
    protected readonly NetworkVar<string> nameId;

    /// <summary>
    /// List of all active sabotages
    /// </summary>
    protected readonly GameObjectList<Sabotage> activeSabotages;

    /// <summary>
    /// Allowed workers count for this station
    /// </summary>
    protected readonly NetworkVar<int> allowedEmployeesCount;

    #endregion

    /// <summary>
    /// Keys are the names the lists were given in CommonInit, not the field names; a name that
    /// matches none of them reports false.
    /// </summary>
    public bool ContainsSlot(string name)
    {
      return GetSlot(name) != null;
    }

    /// <summary>
    /// Resolves a slot name to one of the station's named lists. The order of the checks only
    /// matters if two lists share a name; the first match wins. Any other name, null included,
    /// gives null.
    /// </summary>
    public IGameObjectContainer GetSlot(string name)
    {
      if (name == archiveAdvertisingContracts.Name)
      {
        return archiveAdvertisingContracts;
      }
      if (name == advertisingContracts.Name)
      {
        return advertisingContracts;
      }
      if (name == archiveTelecasts.Name)
      {
        return archiveTelecasts;
      }
      if (name == archiveConcepts.Name)
      {
        return archiveConcepts;
      }
      if (name == employees.Name)
      {
        return employees;
      }
      if (name == freeEmployees.Name)
      {
        return freeEmployees;
      }
      return null;
    }

    public int BoughtTelecastCount
    {
      get
      {
        return boughtTelecastCount;
      }
      set
      {
        boughtTelecastCount = value;
      }
    }

    /// <summary>
    /// Gets a value that indicates whether the game on this station is over
    /// </summary>
    public bool IsGameOver
    {
      get { return isGameOver; }
    }

    /// <summary>
    /// Gets a value that tells whether the station im- or exports, i.e. if he buys news on the auction
    /// </summary>
    public bool IsPublic
    {
      get { return isPublic; }
      set { isPublic.Set(value); }
    }

    /// <summary>
    /// Gets all active research process items
    /// </summary>
    public NetworkList<string> ActiveResearchProcesses
    {
      get { return activeResearchProcesses; }
    }

    /// <summary>
    /// Gets a value that signals if the station is jammed. Can be caused by a sabotage
    /// </summary>
    public bool IsJammed
    {
      get { return isJammed; }
      set { isJammed.Set(value); }
    }

    /// <summary>
    /// Gets all players associated with this station
    /// </summary>
    public ReadOnlyCollection<Player> Players
    {
      get { return players.AsReadOnly(); }
    }

    /// <summary>
    /// Gets the list with all contracts
    /// </summary>
    public GameObjectList<AdvertisingContract> AdvertisingContracts
    {
      get { return advertisingContracts; }
    }

    /// <summary>
    /// Gets the archive of advertising contracts, i.e. all sold contracts appear here
    /// </summary>
    public GameObjectList<AdvertisingContract> ArchiveAdvertisingContracts
    {
      get { return archiveAdvertisingContracts; }
    }

    /// <summary>
    /// Gets the archive of telecasts, i.e. all made telecasts appear here
    /// </summary>
    public ArchiveTelecasts ArchiveTelecasts
    {
      get { return archiveTelecasts; }
    }

    /// <summary>
    /// Gets all sabotage actings
    /// </summary>
    public GameObjectList<Sabotage> SabotageList
    {
      get { return sabotageList; }
    }

    /// <summary>
    /// Gets the archive for concepts
    /// </summary>
    public GameObjectList<Concept> ArchiveConcepts
    {
      get { return archiveConcepts; }
    }

    /// <summary>
    /// Gets the channels associated with this station
    /// </summary>
    public GameObjectList<Channel> Channels
    {
      get { return channels; }
    }

    /// <summary>
    /// Image of the station: key: affected population, value: rating (0-100)
    /// </summary>
    public NetworkDictionary<AudienceCategory, int> Image
    {
      get { return image; }
    }

    /// <summary>
    /// The officially announced stats of the station of yesterday
    /// </summary>
    public StationStats Stats
    {
      get { return (StationStats)stats; }
    }

    /// <summary>
    /// Flag that shows if all workers of this station has left
    /// </summary>
    public bool EmployeesLeft
    {
      get { return employeesLeft; }
    }

    /// <summary>
    /// Gets/Sets the volume of current credit taken up by the bank
    /// </summary>
    public int CurrentCreditVolume
    {
      get { return currentCreditVolume; }
      set { currentCreditVolume.Set(value); }
    }

    /// <summary>
    /// Gets/Sets the volume of upcomming credit to be taken up by the bank
    /// </summary>
    public int NextCreditVolume
    {
      get { return nextCreditVolume; }
      set { nextCreditVolume.Set(value); }
    }

    /// <summary>
    /// Gets/Sets the volume of current investment in the bank
    /// </summary>
    public int CurrentInvestmentVolume
    {
      get { return currentInvestmentVolume; }
      set { currentInvestmentVolume.Set(value); }
    }

    /// <summary>
    /// Gets/Sets the volume of upcomming investment to be transfered in the bank
    /// </summary>
    public int NextInvestmentVolume
    {
      get { return nextInvestmentVolume; }
      set { nextInvestmentVolume.Set(value); }
    }

    public ClientToServerDelegate_Int32_Int32 DecreaseMoneyDelegation
    {
      get { return decreaseMoney; }
    }

    /// <summary>
    /// Logo that was selected by the player
    /// </summary>
    public string TV_logo
    {
      get { return tv_logo; }
      set { tv_logo.Set(value); }
    }

    /// <summary>
    /// Index of the station, used to find the matching script
    /// </summary>
    public int StationIndex
    {
      get { return stationIndex; }
      set { stationIndex.Set(value); }
    }

    /// <summary>
    /// Name id of the station and its campaign content
    /// </summary>
    public string NameId
    {
      get{ return nameId;}
      set{ nameId.Set(value);}
    }

    public GameObjectList<Sabotage> ActiveSabotages
    {
      get { return activeSabotages; }
    }

    public int AllowedEmployeesCount
    {
      get { return allowedEmployeesCount; }
      set { allowedEmployeesCount.Set(value); }
    }

    public override void AddEmployee(Worker worker)
    {
      base.AddEmployee(worker);
    }

    public override void RemoveEmployee(Worker worker)
    {
      base.RemoveEmployee(worker);
    }

    public override void ResignEmployee(Worker worker)
    {
      if (worker == null)
      {
        return;
      }
      base.ResignEmployee(worker);
      worker.ActiveJobManager.SetTask(worker, new LeaveStation(), true);
      if (worker.GenderRole.Job != JobType.NPC)
      {
        Game.Instance.WorkerPool.Workers.Add(worker);
        GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this, new Condition_Fire(worker)));
      }
    }

    /// <summary>
    /// Used where the object id is already known. No tech tree, sabotage list or money delegate is
    /// set up here.
    /// </summary>
    public Station(int objectId)
      : base(objectId)
    {
      CommonInit();
    }

    /// <summary>
    /// Create new station
    /// </summary>
    protected Station(byte floorLevel)
      : base(floorLevel)
    {
      techTree.Set(new TechTree(this));
      PopulateSabotageItems();
      SetAllowedEmployeesCount();
      // Recomputes the allowed worker count once a cubefarm exists. Dispose removes this handler
      // again.
      this.Floor.OnCubefarmWasBuilt += SetAllowedEmployeesCount;
      // CommonInit comes after the tech tree is set, so the archive of telecasts gets the tech
      // state and the tech tree change handler is attached.
      CommonInit();
      decreaseMoney.Set(new ClientToServerDelegate_Int32_Int32((value, reason) => DecreaseMoneyFromClient(value, reason)));
    }

    /// <summary>
    /// Entry point for money decreases requested by a client. The amount and reason arrive as plain
    /// integers, so both are checked before use. A negative amount, or a reason outside
    /// MoneyDecreaseReason, is dropped without any effect or error.
    /// </summary>
    private void DecreaseMoneyFromClient(int value, int reason)
    {
      // The cast itself never fails for an out-of-range integer, so Enum.IsDefined below is what
      // keeps undefined reasons out.
      MoneyDecreaseReason decreaseReason = (MoneyDecreaseReason)reason;
      if (value < 0 || !Enum.IsDefined(typeof(MoneyDecreaseReason), decreaseReason))
      {
        return;
      }
      DecreaseMoney(value, decreaseReason);
    }

    /// <summary>
    /// Shared setup for both constructors. It names every list, and these names are what GetSlot
    /// matches against.
    /// </summary>
    private void CommonInit()
    {
      advertisingContracts.Initialize("AllAdvertisingContracts", ObjectId);
      archiveAdvertisingContracts.Initialize("ArchiveAdvertisingContracts", ObjectId);
      // The station built from an object id has no tech tree, so its archive of telecasts is set
      // up without technology state.
      if (techTree == null)
      {
        archiveTelecasts.Initialize(ObjectId);
      }
      else
      {
        // Init archive telecasts by passing technology state
        archiveTelecasts.Initialize(techTree, ObjectId);
      }
      archiveConcepts.Initialize("ArchiveConcepts", ObjectId);
      employees.Initialize(EMPLOYEES_LIST, ObjectId);
      freeEmployees.Initialize("FreeEmployees", ObjectId);
      if (this.TechTree != null)
      {
        this.TechTree.OnTechTreeChanged += OnTechTreeChanged;
        OnTechTreeChanged();
      }
      // Only clients follow changes to the next credit volume.
      if (Game.Instance.IsClient)
      {
        nextCreditVolume.ValueHasChanged += nextCreditVolume_ValueHasChanged;
      }
    }

    /// <summary>
    /// Must unhook from the floor before the base disposes, or the floor would still call into a
    /// disposed station.
    /// </summary>
    protected override void Dispose(bool isDisposing)
    {
      this.Floor.OnCubefarmWasBuilt -= SetAllowedEmployeesCount;
      base.Dispose(isDisposing);
    }

    /// <summary>
    /// Activity performed on the systems when the current workday is ending
    /// </summary>
    public void CurrentDayEnding()
    {
      // EmployeesLeave is skipped if it has already run today, so a worker does not receive a
      // second LeaveStation task.
      if (!employeesLeft)
      {
        EmployeesLeave();
      }
      foreach (Player player in players)
      {
        if (player.Avatar != null)
        {
          GuyEndDay(player.Avatar);
          // Avatars are locked until NextDayBegins gives control back.
          player.Avatar.Controllable = false;
        }
      }

      // Runs last, after every guy has been sent out.
      Stats.DoEndOfDayCalculation();
    }

    /// <summary>
    /// Let all NPCs passed end day states
    /// </summary>
    public void EmployeesLeave()
    {
      foreach (Worker worker in employees)
      {
        GuyEndDay(worker);
      }
      
      employeesLeft.Set(true);
    }

    /// <summary>
    /// Let all NPCs passed start day states
    /// </summary>
    public void EmployeesEnter()
    {
      employeesLeft.Set(false);
      foreach (Worker worker in employees)
      {
        GuyStartDay(worker);
      }
    }

    /// <summary>
    /// Order matters here. Guys are sent in first, then the channels are reset, then yesterday's
    /// sabotages end, then today's stats start. Bank transactions and wages come after the stats
    /// reset, so they are booked to the new day.
    /// </summary>
    public void NextDayBegins()
    {
      // Reset current actors
      EmployeesEnter();
      foreach (Player player in players)
      {
        if (player.Avatar != null)
        {
          GuyStartDay(player.Avatar);
          player.Avatar.Controllable = true;
        }
      }
      // Reset the current stats of the channels
      foreach (Channel channel in Channels)
      {
        channel.OnNextDay();
      }
      // All sabotages that occured last day are finished
      foreach (var room in this.Floor.Rooms)
      {
        if (room.ActiveSabotage != null)
        {
          room.ActiveSabotage.Finished();
        }
      }
      Stats.StatsOfToday.NewDayStarts();
      // Interest is charged before wages.
      DoBankTransactions();
      ChargeEmployeeFee();
    }

    /// <summary>
    /// Prepares/lets the guy prepare all end day states
    /// </summary>
    public void GuyEndDay(Guy guy)
    {
      if (guy.HasTag(Guy.GuyTags.IgnoreDayStartDayEnd))
      {
        return;
      }

      JobManager job = guy.ActiveJobManager;
      if (job == null)
      {
        Logging.Error("Guy {0} has no job manager - his workroom was {1}", guy, guy.WorkRoom);
        return;
      }

      // The running task is suspended first, so GuyStartDay can resume it; LeaveStation then
      // replaces it.
      job.SuspendCurrentTask(guy);
      job.SetTask(guy, new LeaveStation(), true);
    }

    /// <summary>
    /// Prepares/lets the guy prepare all start day states
    /// </summary>
    public void GuyStartDay(Guy guy)
    {
      if (guy.HasTag(Guy.GuyTags.IgnoreDayStartDayEnd))
      {
        return;
      }

      JobManager jobManager = guy.ActiveJobManager;
      if (jobManager == null)
      {
        Logging.Error("Guy {0} has no job manager - his workroom was {1}", guy, guy.WorkRoom);
        return;
      }

      // If a suspended task already exists it is kept, and the current task is not suspended on
      // top of it.
      if (jobManager.GetGuyData(guy).SuspendedTask == null)
      {
        jobManager.SuspendCurrentTask(guy);
      }
      // Throws if the station has no players. Only the avatar of an AI player in the first slot
      // resumes its old task. Every other guy walks in through EnterStation.
      if (Players[0] is AiPlayer && guy == Players[0].Avatar)
      {
        jobManager.ResumeSuspendedTask(guy);
      }
      else
      {
        jobManager.SetTask(guy, new EnterStation(), true);
      }
    }

    /// <summary>
    /// Gives whether a current day can end, regarding if all employees are behind the desk and all players are outside
    /// </summary>
    public bool DayCanEnd()
    {
      // Invisible guys count as having left the station. Workers tagged to skip the day start and
      // end never hold the day open.
      foreach (Worker worker in employees)
      {
        if (worker.Visible && !worker.HasTag(Guy.GuyTags.IgnoreDayStartDayEnd))
        {
          return false;
        }
      }
      foreach (Player player in players)
      {
        if (player.Avatar != null && player.Avatar.Visible)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// !!!!!! Only For Server
    /// Should only be used by a game class
    /// </summary>
    internal void AddPlayer(Player addPlayer)
    {
      players.Add(addPlayer);
    }

    /// <summary>
    /// Server-side factory. The floor must exist before any channel is created and before the
    /// station is registered with the elevator.
    /// </summary>
    internal static Station Create(Game gameState, byte floorLevel, string tvLogo, int channelCount)
    {
      Station station = new Station(floorLevel);
      station.TV_logo = tvLogo;

      Floor.CreateStationDefaultFloor(Game.CurrentFloorSideLength, station);

      for (int i = 0; i < channelCount; i++)
      {
        var channel = Channel.Create(gameState, station);
        station.channels.Add(channel);
      }
      
      gameState.Elevator.RegisterStation(station);

      // reset image
      station.Image.Clear();
      foreach (AudienceCategory cat in Enum.GetValues(typeof (AudienceCategory)))
      {
        station.Image.Add(cat, 1);
      }
      var st = new StationStats(station);
      station.stats.Set(st);
      // A game that has not started stats yet gets no entry for this station.
      if (gameState.StatsOfToday != null)
      {
        gameState.StatsOfToday.AddStation(station);
      }

      // Archive and employee events are wired only here, so stations built by the id constructor
      // do not raise these game events.
      station.ArchiveAdvertisingContracts.GameObjectAdded += station.ArchiveAdvertisingContracts_GameObjectAdded;
      station.ArchiveConcepts.GameObjectAdded += station.ArchiveConcepts_GameObjectAdded;
      station.ArchiveTelecasts.GameObjectAdded += station.ArchiveTelecasts_GameObjectAdded;
      station.Employees.GameObjectAdded += station.Employees_GameObjectAdded;

      gameState.Stations.Add(station);

      return station;
    }

    private void nextCreditVolume_ValueHasChanged()
    {
      // Reads the value and discards it. This has no visible effect in the code shown.
      var _ = NextCreditVolume;
    }

    private void Employees_GameObjectAdded(object sender, GameObjectEventArgs e)
    {
      // Assumes every added employee is a Worker; anything else throws a null reference exception.
      Worker worker = e.AffectedGameObject as Worker;
      if (worker.GenderRole.Job == JobType.NPC)
      {
        return;
      }
      // NPCs are left out of the count. The last argument is true only when the count exactly
      // reaches the allowed number.
      int workerCount = GetWorkerCount();
      GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this, new Condition_Employ(e.AffectedGameObject as Worker, (byte)workerCount, workerCount == AllowedEmployeesCount)));
    }

    private void ArchiveTelecasts_GameObjectAdded(object sender, GameObjectEventArgs e)
    {
      GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this, new Condition_Add(e.AffectedGameObject as Telecast, 6)));
    }

    private void ArchiveConcepts_GameObjectAdded(object sender, GameObjectEventArgs e)
    {
      GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this, new Condition_Add((e.AffectedGameObject as Concept).Telecast, 6)));
    }

    private void ArchiveAdvertisingContracts_GameObjectAdded(object sender, GameObjectEventArgs e)
    {
      GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this, new Condition_Add((e.AffectedGameObject as AdvertisingContract).Advertisement, 6)));
    }

    /// <summary>
    /// Counts the employees that are not NPCs.
    /// </summary>
    private int GetWorkerCount()
    {
      int count = 0;
      foreach (Worker item in Employees)
      {
        if (item.GenderRole.Job != JobType.NPC)
        {
          count++;
        }
      }
      return count;
    }

    /// <summary>
    /// Remove news from station where ever it is. Empty mem location afterwards
    /// </summary>
    public void DeleteNews(News news)
    {
      if (archiveTelecasts.Contains(news))
      {
        archiveTelecasts.Remove(news);
      }
      foreach (Player player in players)
      {
        if (player.Avatar != null && player.Avatar.Inventory.Contains(news))
        {
          player.Avatar.Inventory.Remove(news);
        }
      }
      // The news is disposed even when neither the archive nor any inventory held it.
      news.Dispose();
    }

    /// <summary>
    /// Credit interest is charged on nextCreditVolume, which then becomes the current credit.
    /// Example: credit of 1000 at a rate of 0.05 gives Math.Round(50.0), so 50 is charged.
    /// </summary>
    protected void DoBankTransactions()
    {
      // first stop taking the credit
      double bankCost = Math.Round(nextCreditVolume * Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.credit_interest_rate));
      DecreaseMoney((int)bankCost, MoneyDecreaseReason.BankCosts);
      currentCreditVolume.Set(nextCreditVolume);
      if (bankCost > 0)
      {
        GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this, new Condition_Interest((int)bankCost, false)));
      }

      // then add the investment
      if (!Game.Instance.FinancialCrisisTriggered)
      {
        int bankIncome = (int)(currentInvestmentVolume * Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.investment_interest_rate));
        IncreaseMoney(bankIncome, MoneyIncreaseReason.InterestYield);
        // The principal returns as income with the reason Undefined, so it is not counted as
        // interest yield.
        IncreaseMoney(currentInvestmentVolume, MoneyIncreaseReason.Undefined);
        if (bankIncome > 0)
        {
          GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this, new Condition_Interest(bankIncome, true)));
        }
      }
      // The new investment is held between 0 and the money on hand. Example: money 300 and a
      // request of 500 give an investment of 300. This runs after the payouts above, so the
      // returned principal can be invested again.
      nextInvestmentVolume.Set(Math.Max(0, Math.Min(money, nextInvestmentVolume)));
      DecreaseMoney(nextInvestmentVolume, MoneyDecreaseReason.BankCosts);
      currentInvestmentVolume.Set(nextInvestmentVolume);
      nextInvestmentVolume.Set(0);
    }

    public void ChargeEmployeeFee()
    {
      // No wages are charged at the start of the first workday.
      if (Game.Instance.Time.WorkDay == 1)
      {
        return;
      }
      int employeeFee = 0;
      foreach (Worker worker in employees)
      {
        if (worker.GenderRole.Job != JobType.NPC)
        {
          employeeFee += worker.ModifiedPrice;
        }
      }
      DecreaseMoney(employeeFee, MoneyDecreaseReason.PersonellCosts);
    }

    /// <summary>
    /// A zero amount, or a campaign AI station, leaves the money unchanged and fires no event.
    /// Throws if the station has no players.
    /// </summary>
    public override void IncreaseMoney(int value, MoneyIncreaseReason reason)
    {
      if (value == 0 || Players[0] is AiPlayerCampaign)
      {
        return;
      }
      base.IncreaseMoney(value, reason);
      Stats.IncreaseMoney(value, reason);
      GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this, Condition_Rise_Fall.CreateForMoney(Money)));
    }

    /// <summary>
    /// Same guards as IncreaseMoney. Every change that goes through fires a money rise or fall
    /// event.
    /// </summary>
    public override void DecreaseMoney(int value, MoneyDecreaseReason reason)
    {
      if (value == 0 || Players[0] is AiPlayerCampaign)
      {
        return;
      }
      base.DecreaseMoney(value, reason);
      Stats.DecreaseMoney(value, reason);
      GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(this, Condition_Rise_Fall.CreateForMoney(Money)));
    }

    /// <summary>
    /// Server only!!!
    /// Sets the initial money on a station, overwrites the current one
    /// </summary>
    internal override void SetMoney(int value)
    {
      base.SetMoney(value);
    }

    /// <summary>
    /// The list is rebuilt from scratch, so options whose modifier is no longer positive drop out.
    /// </summary>
    private void PopulateSabotageItems()
    {
      sabotageList.Clear();
      if ( this.TechTree.modifyValue(TechData.Modifier.sabotage_heavy_metal_radio_enabled) > 0 )
      {
        sabotageList.Add(new SabotageHeavyMetalRadio(this.TechTree,TechData.TechType.heavy_metal_radio));
      }
      if ( this.TechTree.modifyValue(TechData.Modifier.sabotage_broken_elevator_enabled) > 0 )
      {
        sabotageList.Add(new SabotageBrokenElevator(this.TechTree,TechData.TechType.broken_elevator));
      }
      if ( this.TechTree.modifyValue(TechData.Modifier.sabotage_jamming_transmitter_enabled) > 0 )
      {
        sabotageList.Add(new SabotageJammingTransmitter(this.TechTree,TechData.TechType.jamming_transmitter));
      }
      if ( this.TechTree.modifyValue(TechData.Modifier.sabotage_firealarm_enabled) > 0 )
      {
        sabotageList.Add(new SabotageFireAlarm(this.TechTree,TechData.TechType.fire_alarm));
      }
      if ( this.TechTree.modifyValue(TechData.Modifier.sabotage_financial_crisis_enabled) > 0 )
      {
        sabotageList.Add(new SabotageFinancialCrisis(this.TechTree,TechData.TechType.financial_crisis));
      }
      if ( this.TechTree.modifyValue(TechData.Modifier.sabotage_spying_tool_enabled) > 0 )
      {
        sabotageList.Add(new SabotageSpyingTool(this.TechTree,TechData.TechType.spying));
      }
      if ( this.TechTree.modifyValue(TechData.Modifier.sabotage_caliper_enabled) > 0 )
      {
        sabotageList.Add(new SabotageCaliper(this.TechTree,TechData.TechType.caliper));
      }
    }

    /// <summary>
    /// On clients, only the avatar visuals are updated. On the server, the sabotage options and
    /// worker limit are recomputed.
    /// </summary>
    public void OnTechTreeChanged()
    {
      if (Game.Instance.IsClient)
      {
        // Reset briefcases
        for (int i=0; i < Players.Count; i++)
        {
          if (Players[i].Avatar != null)
          {
            if (Players[i].Avatar.PersonVisuals != null)
            {
              Players[i].Avatar.PersonVisuals.setBriefcase(this.TechTree.modifyValue(TechData.Modifier.briefcase) > 0);
            }
            if (Players[i].Avatar.PersonVisuals != null)
            {
              Players[i].Avatar.PersonVisuals.setSegway(this.TechTree.modifyValue(TechData.Modifier.segway) > 0);
            }
          }
        }
      }
      else
      {
        PopulateSabotageItems();
        SetAllowedEmployeesCount();
      }
    }

    /// <summary>
    /// Allowed workers equal the start count, plus the cubefarm bonus if one is built, plus the
    /// research bonus. Example: 5 + 3 + 2 = 10. Clients are told to refresh the PDA afterwards.
    /// </summary>
    private void SetAllowedEmployeesCount()
    {
      AllowedEmployeesCount = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.workers_start_count);
      if (this.Floor.CubefarmWasBuilt)
      {
        AllowedEmployeesCount += Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.workers_cubefarm_count);
      }

      // The research value is truncated, not rounded.
      AllowedEmployeesCount += (int)this.TechTree.modifyValue(TechData.Modifier.workers_count);

      Game.Instance.SendMultipleAddressMessage(this, new PdaUpdateMessage());
    }

    /// <summary>
    /// After a loss, every employee is resigned. The loop always takes the first entry, because
    /// ResignEmployee takes the worker out of the list.
    /// </summary>
    public void OnGameOver(bool won)
    {
      isGameOver.Set(true);
      if (!won)
      {
        while (employees.Count > 0)
        {
          ResignEmployee(employees[0]);
        }
      }
      Game.Instance.SendMessageToAllClients(new GameOverMessage(this, won));
    }

    /// <summary>
    /// Player floors and the floor itself are moved before the station registers again with the
    /// elevator, so the elevator sees the new level.
    /// </summary>
    internal void SetFloor(byte floor)
    {
      floorLevel.Set(floor);
      foreach (Player player in Players)
      {
        player.FloorLevel = floor;
      }
      Floor.SetFloorLevel(floor);
      Game.Instance.Elevator.RegisterStation(this);
    }

    /// <summary>
    /// Capacity is the number of archive rooms times the capacity per room. Example: 2 rooms at 10
    /// each give 20. With no archive room the capacity is 0, so the archive counts as full.
    /// </summary>
    public int GetArchiveCapacity()
    {
      return Floor.GetRoomsOfType("archive").Count * Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.archive_capacity);
    }

    public bool ArchiveIsFull()
    {
      return ArchiveConcepts.Count + ArchiveTelecasts.Count >= GetArchiveCapacity();
    }

    /// <summary>
    /// Does nothing once two or more channels exist. The new channel gets its schedules and today's
    /// schedule before it is added to the list.
    /// </summary>
    internal void CreateSecondChannel()
    {
      if (Channels.Count >= 2)
      {
        return;
      }
      Channel newRun = Channel.Create(Game.Instance, this);
      newRun.CreateAndDisposeSchedules(Game.Instance.Time.WorkDay);

      newRun.ScheduleOfToday = newRun.ScheduleOf(Game.Instance.Time.WorkDay);
      Channels.Add(newRun);
    }
  }
}
