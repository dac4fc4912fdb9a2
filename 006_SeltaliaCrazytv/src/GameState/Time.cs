/*
 * Keeps the game clock as networked values and turns its progress into update events. Update, the
 * step that changes those values, adds elapsed milliseconds to gameTime, runs the fade between
 * workdays, and advances minutes, hours and schedule slots, raising the matching UpdateManager at
 * each step. SimulationUpdate runs a smoothed local clock that chases gameTime, and raises the
 * same updaters when a watched networked value has changed since it was last seen. The raw hour
 * counter is not wrapped at 24; Hour, CalendarDay and the comparison operators each read it
 * differently.
 */
using System;

using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.Threading;

namespace Seltalia.Crazytv.GameState
{
	[Serializable]
	public class Time : GameObject, IEquatable<TimeData>
	{
		/// <summary>
		/// True between workdays. While it is set, Update runs only the countdown and the day-start
		/// check, and advances no minutes.
		/// </summary>
		protected readonly NetworkVar<bool> dayFadeoutActive = new NetworkVar<bool>();
		/// <summary>
		/// Milliseconds left before a fade ends even if the day cannot end yet; set to 25000 when a
		/// day ends.
		/// </summary>
		private long dayFadeoutTimeout;
		/// <summary>
		/// Workday numbers already handled, so day ending and employees leaving each fire once per
		/// workday.
		/// </summary>
		protected readonly NetworkVar<int> lastDayEnded = new NetworkVar<int>();
		protected readonly NetworkVar<int> lastDayEmployeesLeft = new NetworkVar<int>();
		/// <summary>
		/// Raw hour, counted from start_hour without wrapping, so times after midnight read 24 and
		/// above.
		/// </summary>
		protected readonly NetworkVar<int> hour = new NetworkVar<int>();

		protected readonly NetworkVar<LocalUpdater.Updater> updaterLocalOnly = new NetworkVar<LocalUpdater.Updater>();
		protected readonly NetworkVar<UpdateManager> updaterCurrentDayEnding = new NetworkVar<UpdateManager>();
		protected readonly NetworkVar<UpdateManager> updaterEmployeesLeavingEarlier = new NetworkVar<UpdateManager>();
		protected readonly NetworkVar<UpdateManager> updaterNextDayBegin = new NetworkVar<UpdateManager>();
		protected readonly NetworkVar<UpdateManager> updaterNextSlot = new NetworkVar<UpdateManager>();
		protected readonly NetworkVar<UpdateManager> updaterNextMinute = new NetworkVar<UpdateManager>();
		protected readonly NetworkVar<UpdateManager> updaterNextHour = new NetworkVar<UpdateManager>();
		protected readonly NetworkVar<UpdateManager> updaterSimulation = new NetworkVar<UpdateManager>();
		private TimeControlledUpdater controlledServerUpdater;
		protected readonly NetworkVar<UpdateManager> updaterLogicFrame = new NetworkVar<UpdateManager>();
		protected readonly NetworkVar<UpdateManager> updaterRenderFrame = new NetworkVar<UpdateManager>();

		/// <summary>
		/// Milliseconds collected toward the next in-game minute; the remainder carries over.
		/// </summary>
		protected readonly NetworkVar<long> minuteParts = new NetworkVar<long>();
		protected readonly NetworkVar<TimeData> slotDuration = new NetworkVar<TimeData>();
		protected readonly NetworkVar<long> gameTime = new NetworkVar<long>();
		/// <summary>
		/// Local clock that trails gameTime; -1 until the first SimulationUpdate.
		/// </summary>
		protected long simulationTime = -1;
		protected float simulationScale = 1f;
		/// <summary>
		/// GameTime when the current network update started, or -1 after
		/// NotifyInvalidateNetworkUpdate.
		/// </summary>
		private static long currentNetworkState;

		public LocalUpdater.Updater UpdaterLocalOnly
		{
			get { return updaterLocalOnly; }
			set { updaterLocalOnly.Set(value); }
		}

		public UpdateManager UpdaterCurrentDayEnding
		{
			get { return updaterCurrentDayEnding; }
		}

		public UpdateManager UpdaterEmployeesLeavingEarlier
		{
			get { return updaterEmployeesLeavingEarlier; }
		}

		public UpdateManager UpdaterNextDayBegin
		{
			get { return updaterNextDayBegin; }
		}

		public UpdateManager UpdaterNextSlot
		{
			get { return updaterNextSlot; }
		}

		public UpdateManager UpdaterNextMinute
		{
			get { return updaterNextMinute; }
		}

		public UpdateManager UpdaterNextHour
		{
			get { return updaterNextHour; }
		}

		public UpdateManager UpdaterSimulation
		{
			get { return updaterSimulation; }
		}

		public TimeControlledUpdater ControlledServerUpdater
		{
			get { return controlledServerUpdater; }
			private set { controlledServerUpdater = value; }
		}

		public UpdateManager UpdaterLogicFrame
		{
			get { return updaterLogicFrame; }
		}

		public UpdateManager UpdaterRenderFrame
		{
			get { return updaterRenderFrame; }
		}

		/// <summary>
		/// Builds every updater for a new game. The render-frame manager is the only one built with
		/// its two flags reversed.
		/// </summary>
		private void Server_CreateUpdaters()
		{
			updaterCurrentDayEnding.Set(new UpdateManager(false, true));
			updaterEmployeesLeavingEarlier.Set(new UpdateManager(false, true));
			updaterNextDayBegin.Set(new UpdateManager(false, true));
			updaterNextSlot.Set(new UpdateManager(false, true));
			updaterNextMinute.Set(new UpdateManager(false, true));
			updaterNextHour.Set(new UpdateManager(false, true));
			updaterSimulation.Set(new UpdateManager(false, true));
			updaterLogicFrame.Set(new UpdateManager(false, true));
			updaterRenderFrame.Set(new UpdateManager(true, false));
			updaterLocalOnly.Set(new LocalUpdater.Updater(this));
			ControlledServerUpdater = new TimeControlledUpdater();
		}

		/// <summary>
		/// Binds each manager to the GameObject callback it invokes when raised.
		/// </summary>
		private void Shared_InitUpdaters()
		{
			UpdaterCurrentDayEnding.CommonInit(go => go.On_CurrentDayEnding());
			UpdaterEmployeesLeavingEarlier.CommonInit(go => go.On_EmployeesLeavingEarlier());
			UpdaterNextDayBegin.CommonInit(go => go.On_NextDayBeginning());
			UpdaterNextSlot.CommonInit(go => go.On_NextSlot());
			UpdaterNextMinute.CommonInit(go => go.On_NextMinute());
			UpdaterNextHour.CommonInit(go => go.On_NextHour());
			UpdaterSimulation.CommonInit(go => go.On_SimulationUpdate());
			UpdaterLogicFrame.CommonInit(go => go.On_NextFrame());
			UpdaterRenderFrame.CommonInit(go => go.On_RenderUpdate());
		}

		private void RaiseCurrentDayEnding()
		{
			UpdaterCurrentDayEnding.RaiseUpdatesNow();
		}

		private void RaiseEmployeesLeavingEarlier()
		{
			UpdaterEmployeesLeavingEarlier.RaiseUpdatesNow();
		}

		private void RaiseNextDayBeginning()
		{
			UpdaterNextDayBegin.RaiseUpdatesNow();
		}

		private void RaiseNextSlot()
		{
			UpdaterNextSlot.RaiseUpdatesNow();
		}

		/// <summary>
		/// Also raises the simulation updater, so simulation listeners run once per in-game minute.
		/// </summary>
		private void RaiseNextMinute()
		{
			UpdaterNextMinute.RaiseUpdatesNow();
			UpdaterSimulation.RaiseUpdatesNow();
		}

		private void RaiseNextHour()
		{
			UpdaterNextHour.RaiseUpdatesNow();
		}

		public void RaiseLogicFrameUpdater()
		{
			UpdaterLogicFrame.RaiseUpdatesNow();
		}

		public void RaiseRenderFrameUpdater()
		{
			UpdaterRenderFrame.RaiseUpdatesNow();
		}

		/// <summary>
		/// On a client whose smoothed clock has started, returns that clock; otherwise returns the
		/// networked gameTime.
		/// </summary>
		public long GameTime
		{
			get
			{
				if (ThreadManager.IsClient && this.simulationTime > 0)
					return this.simulationTime;

				return gameTime;
			}
		}

		public static long _CurrentNetworkState
		{
			get { return currentNetworkState; }
		}

		public static void NotifyNetworkUpdateStart()
		{
			currentNetworkState = Game.Instance.Time.GameTime;
		}

		public static void NotifyInvalidateNetworkUpdate()
		{
			currentNetworkState = -1;
		}

		protected readonly NetworkVar<int> workDay = new NetworkVar<int>();

		public int WorkDay
		{
			get { return workDay; }
		}

		/// <summary>
		/// Maps the raw hour onto calendar days: hour 25 on workday 3 gives 5, and hours from 0 to
		/// 23 give WorkDay + 1.
		/// </summary>
		public int CalendarDay
		{
			get
			{
				if (hour < 0)
					return WorkDay;
				else if (hour < 24)
					return WorkDay + 1;
				else
					return WorkDay + 2;
			}
		}

		/// <summary>
		/// Wraps the raw hour, so 25 reads as 1.
		/// </summary>
		public int Hour
		{
			get { return (int)hour % 24; }
		}

		protected readonly NetworkVar<int> minute = new NetworkVar<int>();

		public int Minute
		{
			get { return minute; }
		}

		protected readonly NetworkVar<bool> isPaused = new NetworkVar<bool>();

		public bool IsPaused
		{
			get { return isPaused; }
			set { isPaused.Set(value); }
		}

		protected readonly NetworkVar<float> scaleFactor = new NetworkVar<float>();

		public float ScaleFactor
		{
			get { return scaleFactor; }
			set { scaleFactor.Set(value); }
		}

		protected readonly NetworkVar<TimeData> currentSlotStartTime = new NetworkVar<TimeData>();

		public TimeData CurrentSlotStartTime
		{
			get { return currentSlotStartTime; }
		}

		private int lastEndingDay = -1;
		private int lastBeginningDay = -1;
		private int lastMinute = -1;
		private int lastHour = -1;
		private TimeData lastSlotTime = new TimeData(25, 2);


		public Time(int objectId)
			: base(objectId)
		{
		}

		/// <summary>
		/// Starts inside the fade with workDay 0, which Update ends on its first unpaused call. The
		/// slot start is set one slot before on_air_start, so the first slot change lands on
		/// on_air_start; with 6:00 and 30-minute slots it starts at 5:30. OnInitObject(false)
		/// follows the new-game paths of the init overrides below.
		/// </summary>
		public Time()
		{
			ScaleFactor = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.default_speed_scale);
			hour.Set(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.start_hour));
			slotDuration.Set(new TimeData(0, Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.minutes_per_slot)));

			dayFadeoutActive.Set(true);
			workDay.Set(0);
			gameTime.Set(0);
			dayFadeoutTimeout = 0;
			currentSlotStartTime.Set(new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), 0) - slotDuration);
			OnInitObject(false);
		}

		/// <summary>
		/// Steps the smoothed clock. A lag over 500 ms snaps it to gameTime; otherwise it speeds up
		/// by 0.5% per millisecond of lag, so a lag of 100 gives scale 1.5 and t = 16 moves it 24.
		/// Each event then fires when its watched value differs from the last-seen copy and the
		/// NetworkVar was just updated (for day ending, the fade flag must be set and updated), and
		/// the copy is then stored.
		/// </summary>
		public void SimulationUpdate(long t)
		{
			if (IsPaused)
				return;

			if (simulationTime <= 0)
			{
				simulationTime = gameTime;
			}

			long realLag = gameTime - simulationTime;
			const long maxLag = 500;
			if (realLag > maxLag)
			{
				simulationScale = 1f;
				simulationTime = gameTime;
			}
			else
			{
				float progress = realLag * 0.005f;
				simulationScale = (1f + progress);

				simulationTime += (long)(t * simulationScale);
			}

			if (lastEndingDay != WorkDay)
			{
				if (dayFadeoutActive && dayFadeoutActive._WasUpdated)
				{
					RaiseCurrentDayEnding();
					lastEndingDay = WorkDay;
				}
			}

			if (lastBeginningDay != WorkDay)
			{
				if (workDay._WasUpdated)
				{
					RaiseNextDayBeginning();
					lastBeginningDay = WorkDay;
				}
			}

			if (lastMinute != Minute)
			{
				if (minute._WasUpdated)
				{
					RaiseNextMinute();
					lastMinute = Minute;
				}
			}

			if (lastHour != Hour)
			{
				if (hour._WasUpdated)
				{
					RaiseNextHour();
					lastHour = Hour;
				}
			}

			if (lastSlotTime != CurrentSlotStartTime)
			{
				if (currentSlotStartTime._WasUpdated)
				{
					RaiseNextSlot();
					lastSlotTime = CurrentSlotStartTime;
				}
			}
		}

		/// <summary>
		/// A pause stops everything, including gameTime.
		/// </summary>
		public void Update(long t)
		{
			if (IsPaused)
				return;

			gameTime.Set(gameTime + t);

			// Speed grows with the share of stations in KitchenStations; default 1, max_speed 2
			// and 2 of 4 stations give 2.
			if (GameSettings.Instance.IsMultiplayer)
			{
				ScaleFactor = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.default_speed_scale) +
					Game.Instance.KitchenStations.Count / (float)Game.Instance.Stations.Count * Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.max_speed);
			}

			// A new day starts once Game allows it, on workday 0, or when the timeout runs out;
			// until then the method returns early. Starting resets hour and minute, increments
			// workDay and rewinds the slot start to one slot before on_air_start.
			if (dayFadeoutActive)
			{
				dayFadeoutTimeout -= t;

				if (Game.Instance.DayCanEnd() || workDay == 0 || dayFadeoutTimeout <= 0)
				{
					dayFadeoutActive.Set(false);
					hour.Set(
						Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.start_hour));
					minute.Set(0);
					workDay.Set(workDay + 1);
					TimeData tmp = new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), 0) - slotDuration;
					currentSlotStartTime.Set(new TimeData(tmp.Hour, tmp.Minute));
					RaiseNextDayBeginning();
				}
				else
				{
					return;
				}
			}

			// At most one minute is added per call, even if t spans several; the excess stays in
			// minuteParts.
			minuteParts.Set(minuteParts + t);
			if (minuteParts >= Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.milliseconds_per_ingame_minute))
			{
				//minutenschritt
				minuteParts.Set(minuteParts -
					Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.milliseconds_per_ingame_minute));

				minute.Set(minute + 1);
				// The hour increments without wrapping, so days running past midnight reach 24 and
				// more.
				if (Minute >= 60)
				{
					minute.Set(minute - 60);
					hour.Set(hour + 1);
					RaiseNextHour();
				}

				if (GetCurrentTimeData() >= GetNextSlotTime())
				{
					TimeData tmp3 = GetNextSlotTime();
					currentSlotStartTime.Set(new TimeData(tmp3.Hour, tmp3.Minute));
					RaiseNextSlot();
				}

				// do not use time synced event here, since every client can trigger it, but it is only evaluted on the action the first time
				RaiseNextMinute();

				// Fires once the hour reaches end_hour minus leave_station_delta;
				// lastDayEmployeesLeft blocks repeats within the same workday.
				if (hour >= Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour) - Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.leave_station_delta) && lastDayEmployeesLeft != WorkDay)
				{
					RaiseEmployeesLeavingEarlier();
					lastDayEmployeesLeft.Set(workDay);
				}

				// The day ends on the first minute past end_hour:00, and the fade then starts with
				// a 25000 ms timeout.
				if (hour >= Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour) && minute > 0 && lastDayEnded != WorkDay)
				{
					RaiseCurrentDayEnding();
					lastDayEnded.Set(workDay);
					dayFadeoutActive.Set(true);
					dayFadeoutTimeout = 25000;
				}

				// On each minute, the controlled updater runs, and every station gets a time
				// condition event and an empty condition event.
				ControlledServerUpdater.Update(GetCurrentDayTimeData());

				foreach (Station station in Game.Instance.Stations)
				{
					GameState.GameEvents.GameEventManager.ServerInstance.CallGameEvent(
						new GameState.GameEvents.ConditionArgs(station, new GameState.GameEvents.Conditions.Condition_Time(GetCurrentDayTimeData())));
					GameState.GameEvents.GameEventManager.ServerInstance.CallGameEvent(
						new GameState.GameEvents.ConditionArgs(station, new GameState.GameEvents.Conditions.Condition_Empty()));
				}
			}
		}

		public override string ToString()
		{
			if (Minute < 10)
				return string.Format("{0}:0{1}", Hour, Minute);

			return string.Format("{0}:{1}", Hour, Minute);
		}

		public TimeData GetCurrentTimeData()
		{
			return new TimeData(hour, minute);
		}

		public DayTimeData GetCurrentDayTimeData()
		{
			return new DayTimeData(WorkDay, new TimeData(hour, minute));
		}

		public TimeData GetNextSlotTime()
		{
			return CurrentSlotStartTime + slotDuration;
		}

		/// <summary>
		/// Uses the TimeData == Time operator, which compares the raw hour.
		/// </summary>
		public bool Equals(TimeData other)
		{
			return other == this;
		}

		/// <summary>
		/// Time-to-Time equality compares wrapped hours and minutes; TimeData falls back to the
		/// operator on raw hours.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is Time)
			{
				Time other = (Time)obj;
				return Hour == other.Hour && Minute == other.Minute;
			}
			else if (obj is TimeData)
			{
				return (TimeData)obj == this;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Equal Time objects give equal hashes, since both the hash and Time equality use Hour and
		/// Minute.
		/// </summary>
		public override int GetHashCode()
		{
			return Hour.GetHashCode() - 3 * Minute.GetHashCode();
		}

		// for Save.Load use
		protected override void OnInitObjectServer(bool isSaveGame)
		{
			base.OnInitObjectServer(isSaveGame);
			// A loaded single-player game resets the speed to its default; a new game creates the
			// updaters.
			if (isSaveGame)
			{
				if (!GameSettings.Instance.IsMultiplayer)
					ScaleFactor = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.default_speed_scale);
			}
			else
			{
				Server_CreateUpdaters();
			}
		}

		// for Save.Load use too
		protected override void OnInitObjectCommon(bool isSaveGame)
		{
			base.OnInitObjectCommon(isSaveGame);

			// Callbacks are bound only for new games.
			if (!isSaveGame)
			{
				Shared_InitUpdaters();
			}
		}

		/// <summary>
		/// Orders by raw hour first, then by minute.
		/// </summary>
		public static bool operator <(Time one, TimeData two)
		{
			if (one.hour == two.Hour)
			{
				return one.Minute < two.Minute;
			}
			return (int)one.hour < two.Hour;
		}

		public static bool operator >(Time one, TimeData two)
		{
			if (one.hour == two.Hour)
			{
				return one.Minute > two.Minute;
			}
			return (int)one.hour > two.Hour;
		}

		public static bool operator <(TimeData one, Time two)
		{
			if (one.Hour == two.hour)
			{
				return one.Minute < two.Minute;
			}
			return one.Hour < (int)two.hour;
		}

		public static bool operator >(TimeData one, Time two)
		{
			if (one.Hour == two.hour)
			{
				return one.Minute > two.Minute;
			}
			return one.Hour > (int)two.hour;
		}

		public static bool operator ==(TimeData one, Time two)
		{
			return one.Hour == two.hour && one.Minute == two.Minute;
		}

		public static bool operator !=(TimeData one, Time two)
		{
			return one.Hour != two.hour || one.Minute != two.Minute;
		}

		/// <summary>
		/// Pairs the next slot time with the current workday, not the calendar day.
		/// </summary>
		internal DayTimeData GetNextSlotDayTime()
		{
			return new DayTimeData(WorkDay, GetNextSlotTime());
		}
	}
}
