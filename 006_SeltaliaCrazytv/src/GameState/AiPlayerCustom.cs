/*
 * Runs a computer-controlled TV station through its day. Each morning it splits the archive into
 * telecasts to sell and telecasts to schedule, queues sabotage and lobby tours, and sets
 * StartBusiness to run a few minutes later. StartBusiness claims the next block of program slots
 * and sends the avatar to the ad agency or the auction house. Ad signing then runs one step per
 * frame in On_NextFrame; after it, PlanScheduling builds a plan, sells and hires, and DoScheduling
 * writes the plan into today's schedule. The busy flag blocks base minute handling from the start
 * of a cycle until DoScheduling clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Crazytv.GameState.JobFramework.Tasks;
using Seltalia.Crazytv.GameSystem;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    class AiPlayerCustom : AiPlayer
    {
        /// <summary>
        /// Difficulty passed to ProgressManager and AdvertisementEvaluator; it also picks daily
        /// credits, the spending factor and the sabotage intervals.
        /// </summary>
        public GameSettings.DifficultyEnum difficulty;
        ProgressManager progressManager;
        /// <summary>
        /// Archive telecasts with novelty left, refilled each morning by SortArchive. The same list
        /// is handed to every ScheduleOrganizer, and DoScheduling removes telecasts as it places
        /// them.
        /// </summary>
        List<Telecast> availableTelecasts;
        /// <summary>
        /// Telecasts rated below the quality threshold; SellRedundantTelecasts empties this list
        /// during PlanScheduling.
        /// </summary>
        List<Telecast> redundantTelecasts;

        /// <summary>
        /// Read by the other custom AI players in On_NextFrame, so that only one of them signs ads
        /// at a time.
        /// </summary>
        public bool IsAdSigning
        {
            get { return isAdSigning; }
            private set { isAdSigning = value; }
        }
        bool isAdSigning;

        /// <summary>
        /// True from StartBusiness until DoScheduling finishes; while set, On_NextMinute skips the
        /// base handling.
        /// </summary>
        bool busy;

        /// <summary>
        /// Inclusive range of today's slots planned in the current cycle. The constructor sets the
        /// end to the last slot, so the first StartBusiness wraps the start around to slot 0.
        /// </summary>
        int scheduleStartSlot;
        int scheduleEndSlot;
        ScheduleOrganizer scheduleOrganizer;

        int adSigningsToday;
        bool enableAdSigning;
        /// <summary>
        /// Step counter passed to the evaluator. Setting it to -1 makes the increment in
        /// On_NextFrame bring it back to 0, which restarts the evaluation.
        /// </summary>
        int adFrame;
        AdvertisementEvaluator adEvaluator;
        /// <summary>
        /// Organizer the ad evaluator plans against. It starts as scheduleOrganizer and is replaced
        /// by the one returned from each chosen offer.
        /// </summary>
        ScheduleOrganizer adOrganizer;

        /// <summary>
        /// Kept between OrderSabotage and the TriggerSabotage callback that runs when the saboteur
        /// reaches the room.
        /// </summary>
        [Network(isNetworked = false)]
        protected Sabotage pickedSabotage;

        [Network(isNetworked=false)]
        protected Room pickedSabotageRoom;

        /// <summary>
        /// HeavyMetalRadio sets tomorrow's factor. The next morning shifts it to today, and today's
        /// factor goes into every ScheduleOrganizer built that day.
        /// </summary>
        float todaysCostFactor;
        float tomorrowsCostFactor;

        public AiPlayerCustom(int objectId)
            : base(objectId)
        { }

        public AiPlayerCustom(Station station, GameSettings.DifficultyEnum difficulty)
            : base(station)
        {
            // Public stations get no advertisements in DoScheduling.
            Station.IsPublic = GameData.Instance.AIData.PlayPublic();

            this.difficulty = difficulty;
            progressManager = new ProgressManager(Station, difficulty);

            availableTelecasts = new List<Telecast>();
            redundantTelecasts = new List<Telecast>();
            // Last slot index, so the first StartBusiness computes the start slot as (last + 1) %
            // slots = 0.
            scheduleEndSlot = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.program_slots_per_day) - 1;

            adEvaluator = new AdvertisementEvaluator(station, difficulty);

            // OnGameOver removes these same three registrations.
            Game.Instance.Time.UpdaterCurrentDayEnding.Add(this);
            Game.Instance.Time.UpdaterNextHour.Add(this);
            Game.Instance.Time.UpdaterLogicFrame.Add(this);
        }

        public override void On_NextDayBeginning()
        {
            // A station that is already game over stops here without running the base day start.
            if (Station.IsGameOver)
            {
                OnGameOver();
                return;
            }

            base.On_NextDayBeginning();

            // Difficulty-based daily credit; a positive value is added as income and a negative
            // value is passed to DecreaseMoney as its absolute amount.
            int credits = GameData.Instance.AIData.GetCreditsPerDay(difficulty);
            // Zero credits change nothing.
            if (credits > 0)
                Station.IncreaseMoney(credits, MoneyIncreaseReason.Undefined);
            else if (credits < 0)
                Station.DecreaseMoney(-credits, MoneyDecreaseReason.PersonellCosts);

            // Cleared before SortArchive refills them; otherwise yesterday's entries would be
            // duplicated.
            availableTelecasts.Clear();
            redundantTelecasts.Clear();
            SortArchive();

            todaysCostFactor = tomorrowsCostFactor;
            tomorrowsCostFactor = 0;

            // Clears the production sabotage every morning. This matters when a fire alarm would
            // have ended after end_hour, because OnFirealarmTriggered then never schedules its own
            // end.
            OnFireAlarmEnding(default(DayTimeData));

            // OrderSabotage re-queues StartSabotage itself, so AlreadyAssigned keeps a second
            // chain from being started each day.
            if (GameSettings.Instance.IsSabotageAllowed
            && !AlreadyAssigned(StartSabotage))
            {
                timeTable.Add(new Tuple<TimeData,Action>(Game.Instance.Time.GetCurrentTimeData() + new TimeData(0, GameData.Instance.AIData.GetRandomSabotageInterval(difficulty)), StartSabotage));
            }

            if (!AlreadyAssigned(MakeLobbyTour))
            {
                timeTable.Add(new Tuple<TimeData,Action>(Game.Instance.Time.GetCurrentTimeData() + new TimeData(0, GameData.Instance.AIData.GetRandomLobbyTourInterval()), MakeLobbyTour));
            }

            // Resets the ad state. A player stuck waiting for its turn yesterday starts over.
            enableAdSigning = false;
            IsAdSigning = false;
            adFrame = 0;
            adSigningsToday = GameData.Instance.AIData.AdSigningsPerDay;

            // Built only on the first day. Later days keep the last organizer until PlanScheduling
            // replaces it; DoAdSigning needs one to exist before that.
            if (scheduleOrganizer == null)
                scheduleOrganizer = new ScheduleOrganizer(progressManager, Station.Channels[0], availableTelecasts,
                    (int)Math.Round(Station.Money * GameData.Instance.AIData.GetMoneySpendingFactor(difficulty)),
                    todaysCostFactor);
            busy = false;
            // Small random delay, so the AI players do not all start business at the same minute.
            TimeData timeOffset = new TimeData(0, Seltalia.Util.Random.Next(0, 10));
            timeTable.Add(new Tuple<TimeData, Action>(Game.Instance.Time.GetCurrentTimeData() + timeOffset, StartBusiness));
        }

        public override void On_CurrentDayEnding()
        {
            base.On_CurrentDayEnding();
            progressManager.UpdateAverageQuality();
        }

        public override void On_NextHour()
        {
            progressManager.On_NextHour();
        }

        public override void On_NextMinute()
        {
            if (busy)
                return;

            base.On_NextMinute();
        }

        public override void On_NextFrame()
        {
            base.On_NextFrame();

            if (enableAdSigning)
            {
                int enemyAdSigners = 0;
                foreach (Station s in Game.Instance.Stations)
                {
                    if (s.Players[0] is AiPlayerCustom && (s.Players[0] as AiPlayerCustom).IsAdSigning)
                        enemyAdSigners++;
                }
                if (enemyAdSigners < 1)
                {
                    IsAdSigning = true;
                    enableAdSigning = false;
                }
            }

            if (IsAdSigning)
            {
                DoAdSigning(adFrame);
                adFrame++;
            }
        }

        void StartBusiness()
        {
            busy = true;
            int timeSlots = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.program_slots_per_day);

            // Worked example with 20 slots per day (last index 19) and the previous end at 19:
            // start = 0. A random interval of 5 gives end 5. Any end above 15 snaps to 19, so no
            // tail of four slots or fewer is left for a later cycle.
            scheduleStartSlot = (scheduleEndSlot + 1) % timeSlots;
            scheduleEndSlot = scheduleStartSlot + GameData.Instance.AIData.GetRandomSlotInterval();
            int lastTimeSlotIndex = timeSlots - 1;
            if (scheduleEndSlot > lastTimeSlotIndex - 4)
                scheduleEndSlot = lastTimeSlotIndex;

            int nextScheduleStart = scheduleEndSlot + 1;
            TimeData scheduleDelay;
            // The next cycle is queued for the start time of the following block, minus a random
            // offset, so planning happens before that block airs. Once the end reaches the last
            // index, no more cycles run today, and the next morning's StartBusiness wraps back to
            // slot 0.
            if (nextScheduleStart < lastTimeSlotIndex)
            {
                scheduleDelay = Station.Channels[0].ScheduleOfToday.Slots[nextScheduleStart].Time - GameData.Instance.AIData.GetRandomScheduleTimeOffset();
                timeTable.Add(new Tuple<TimeData, Action>(scheduleDelay, StartBusiness));
            }

            // The interrupted task is resumed at the end of DoScheduling.
            if (Avatar.ActiveJobManager.GetGuyData(Avatar).CurrentTask != null)
            {
                Avatar.ActiveJobManager.SuspendCurrentTask(Avatar);
            }
            // With signings left, the avatar first visits the ad agency, and arriving there calls
            // EnableAdSigning. Otherwise it goes straight to the auction house to plan. The
            // waiting time is capped at a share of the minutes left until the block starts.
            if (adSigningsToday > 0)
            {
                int waiting = GetMaxWaitingMinutes(3);
                Avatar.ActiveJobManager.SetTask(Avatar, new AIOpenRoom(lobby.AdAgency, GameData.Instance.AIData.GetRandomWaitingTime(waiting), false, 0, EnableAdSigning), true);
                return;
            }
            else
            {
                int waiting = GetMaxWaitingMinutes(2);
                Avatar.ActiveJobManager.SetTask(Avatar, new AIOpenRoom(lobby.AuctionHouse, GameData.Instance.AIData.GetRandomWaitingTime(waiting), false, 0, PlanScheduling), true);
                return;
            }
        }

        /// <summary>
        /// This only asks for a turn; On_NextFrame grants it once no custom AI player is signing.
        /// </summary>
        void EnableAdSigning()
        {
            enableAdSigning = true;
        }

        void DoAdSigning(int frame)
        {
            // Frame 0 starts a fresh evaluation from the block's first slot. When no earlier
            // signing has left an organizer, that evaluation uses the current schedule organizer.
            if (frame == 0)
            {
                if (adOrganizer == null)
                    adOrganizer = scheduleOrganizer;
                adEvaluator.InitEvaluation(scheduleStartSlot, adOrganizer);
            }

            // RateAdOffer returning false means the evaluation is still running, so the method
            // returns and continues on the next frame.
            if (adEvaluator.RateAdOffer(frame))
            {
                ScheduleOrganizer adOrganizer;
                AdvertisingOffer ad = adEvaluator.ChooseAdOffer(out adOrganizer);
                // Remove fails if the offer has already left the offered list, and then nothing is
                // signed.
                if (ad != null && Game.Instance.AdvertisementManager.OfferedAdvertisements.Remove(ad))
                {
                    AdvertisingContract contract = new AdvertisingContract(this, ad);
                    Station.ArchiveAdvertisingContracts.Add(contract);
                    adSigningsToday--;
                    this.adOrganizer = adOrganizer;
                    // With signings left, frame -1 plus the increment in On_NextFrame restarts the
                    // evaluation at 0 against the organizer the last offer produced.
                    if (adSigningsToday > 0)
                    {
                        adFrame = -1;
                        return;
                    }
                }
            }
            else
            {
                return;
            }
            // Disposes the ad organizer unless it is the shared schedule organizer, which
            // PlanScheduling disposes itself.
            if (adOrganizer != null && adOrganizer != scheduleOrganizer)
                adOrganizer.Dispose();
            adOrganizer = null;
            IsAdSigning = false;
            // Reaching this point ends signing for today: no usable offer was found or no signings
            // remain.
            adFrame = -1;

            int waiting = GetMaxWaitingMinutes(2);
            Avatar.ActiveJobManager.SetTask(Avatar, new AIOpenRoom(lobby.AuctionHouse, GameData.Instance.AIData.GetRandomWaitingTime(waiting), false, 0, PlanScheduling), true);
        }

        public void PlanScheduling()
        {
            // Each cycle rebuilds the organizer so the budget follows the current money times the
            // difficulty's spending factor.
            if (scheduleOrganizer != null)
                scheduleOrganizer.Dispose();
            scheduleOrganizer = new ScheduleOrganizer(progressManager, Station.Channels[0], availableTelecasts,
                (int)Math.Round(Station.Money * GameData.Instance.AIData.GetMoneySpendingFactor(difficulty)),
                todaysCostFactor);
            scheduleOrganizer.MakePlan(scheduleStartSlot, scheduleEndSlot);

            SellRedundantTelecasts();
            BuyWorkers();

            int waiting = GetMaxWaitingMinutes(1);
            // The avatar walks to the elevator, and DoScheduling runs after a random wait.
            Avatar.ActiveJobManager.SetTask(Avatar, new AIOpenRoom(lobby.LobbyElevator, 0, true, GameData.Instance.AIData.GetRandomWaitingTime(waiting), DoScheduling), true);
        }

        public void DoScheduling()
        {
            // The organizer's plan for the current work day; only the part inside the current
            // block is copied.
            Schedule schedule = scheduleOrganizer.Schedules[Game.Instance.Time.WorkDay];
            Schedule scheduleOfToday = Station.Channels[0].ScheduleOfToday;

            foreach (ScheduledTelecast st in schedule.GetTelecastsIterator())
            {
                // Slots that have already started are left as they are.
                if (schedule.Slots[st.StartSlot].Time <= Game.Instance.Time.GetCurrentTimeData())
                    continue;
                if (st.StartSlot >= scheduleStartSlot && st.StartSlot <= scheduleEndSlot)
                {
                    // Telecasts marked temporary are skipped, and so are telecasts put up for
                    // auction by SellRedundantTelecasts.
                    if (st.Telecast != null && st.Telecast.IsTemp == false && st.Telecast.IsAtAuction == false)
                    {
                        scheduleOfToday.AddTelecast(st.StartSlot, st.Telecast);

                        if (!Station.IsPublic)
                            scheduleOfToday.AddAdvertisement(st.StartSlot, st.Advertisement);

                        availableTelecasts.Remove(st.Telecast);
                    }
                }
            }

            // Non-public stations let the organizer assign ads to the whole of today's schedule.
            if (!Station.IsPublic)
                scheduleOrganizer.SetAds(scheduleOfToday);

            // If a telecast covers the end slot, the block is stretched to its last slot, and the
            // next StartBusiness begins after it. Example: end 5, telecast starting at 4 with 3
            // slots gives end 4 + 3 - 1 = 6.
            if (scheduleOfToday.Slots[scheduleEndSlot].ScheduledTelecast != null)
            {
                scheduleEndSlot = scheduleOfToday.Slots[scheduleEndSlot].ScheduledTelecast.StartSlot + scheduleOfToday.Slots[scheduleEndSlot].ScheduledTelecast.Slots - 1;
            }

            if (Avatar.ActiveJobManager.GetGuyData(Avatar).SuspendedTask != null)
            {
                Avatar.ActiveJobManager.ResumeSuspendedTask(Avatar);
            }

            busy = false;
        }

        /// <summary>
        /// News is never sold or planned from here. Example: average quality 3.6 with a tolerance
        /// of 1 gives floor(2.6) = 2, so a value of 1 is sold. The latest episode of a series is
        /// kept even when it is weak. Telecasts not sold are kept for planning only if their
        /// novelty is above 0.
        /// </summary>
        void SortArchive()
        {
            foreach (Telecast t in Station.ArchiveTelecasts)
            {
                if (t.TopLevelCategory != TelecastType.News)
                {
                    if (t.Rating.Value < Math.Floor(progressManager.AverageQuality - GameData.Instance.AIData.SellingQualityTolerance))
                    {
                        if (t.TopLevelCategory != TelecastType.Series || t.Serial == null || t != t.Serial.LatestEpsiode)
                        {
                            redundantTelecasts.Add(t);
                            continue;
                        }
                    }

                    if (t.Rating.Novelty > 0)
                        availableTelecasts.Add(t);
                }
            }
        }


        void SellRedundantTelecasts()
        {
            foreach (Telecast t in redundantTelecasts)
            {
                // Only telecasts still in the archive are sold, and the sale price is credited at
                // once.
                if (Station.ArchiveTelecasts.Remove(t))
                {
                    Game.Instance.AuctionManager.OfferedTelecasts.Add(t);
                    Station.IncreaseMoney(t.Price, MoneyIncreaseReason.Undefined);
                    // Marks the sold copy as post-produced only when the station's post-production
                    // level is non-zero. The random draw is taken on a scale of 6³ = 216 and
                    // compared with the cube of the rating value, so better telecasts are more
                    // likely to pass.
                    t.IsPostProduced = (progressManager.PostProduction.Level != 0 && Seltalia.Util.Random.Next(1, (int)Math.Pow(6, 3) + 1) < (int)Math.Pow(t.Rating.Value, 3));
                    t.IsAtAuction = true;
                }
            }
            redundantTelecasts.Clear();
        }

        void BuyWorkers()
        {
            // A coin flip decides whether anything is hired. The hired worker is taken off the
            // auction and added to the shared worker pool.
            if (Seltalia.Util.Random.Next(0, 2) == 0 || Game.Instance.AuctionManager.OfferedEmployees.Count == 0)
                return;

            Worker employee = Game.Instance.AuctionManager.OfferedEmployees[Seltalia.Util.Random.Next(Game.Instance.AuctionManager.OfferedEmployees.Count)];
            if (Game.Instance.AuctionManager.OfferedEmployees.Remove(employee))
            {
                employee.IsAtAuction = false;
                Game.Instance.WorkerPool.Workers.Add(employee);
            }
        }

        void StartSabotage()
        {
            // With no sabotage unlocked yet, the chain stops here.
            if (progressManager.PossibleSabotages.Count == 0)
                return;

            // The waiting-time cap is int.MaxValue.
            Avatar.ActiveJobManager.SetTask(Avatar, new AIOpenRoom(lobby.SabotageRoom, GameData.Instance.AIData.GetRandomWaitingTime(int.MaxValue), false, 0, OrderSabotage), true);
        }

        void OrderSabotage()
        {
            // The next attempt is queued first, so the chain goes on whatever happens below.
            TimeData nextSabotage = Game.Instance.Time.GetCurrentTimeData() + new TimeData(0, GameData.Instance.AIData.GetRandomSabotageInterval(difficulty));
            timeTable.Add(new Tuple<TimeData, Action>(nextSabotage, StartSabotage));

            Seltalia.Util.Calculation.ProbabilityRandomizer<Station> randomizer = new Seltalia.Util.Calculation.ProbabilityRandomizer<Station>();
            int weight;
            foreach (Station s in Game.Instance.Stations)
            {
                if (s != Station && !s.IsGameOver)
                {
                    // Human stations are weighted by difficulty; every other live rival has weight
                    // 2. Stations that are game over, and this station itself, are excluded.
                    weight = s.Players[0] is HumanPlayer ? GameData.Instance.AIData.GetHumanPlayerSabotageWeight(difficulty) : 2;
                    randomizer.Add(weight, s);
                }
            }

            Station sabotageStation = null;
            // TryNext leaves the target null when no candidate was added.
            randomizer.TryNext(ref sabotageStation);
            if (sabotageStation != null)
            {
                AISabotageType pickedS = progressManager.PossibleSabotages[Seltalia.Util.Random.Next(progressManager.PossibleSabotages.Count)];
                // The jamming transmitter is not used in the last broadcast hour or before on-air start
                bool skipSabotage = pickedS == AISabotageType.JammingTransmitter
                    && (Game.Instance.Time.GetCurrentTimeData().Hour == Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour) - 1 ||
                    Game.Instance.Time.GetCurrentTimeData().Hour < Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start));

                if (!skipSabotage)
                {
                    pickedSabotage = null;
                    switch (pickedS)
                    {
                        case AISabotageType.HeavyMetalRadio:
                            pickedSabotage = new SabotageHeavyMetalRadio(Station.TechTree, TechData.TechType.heavy_metal_radio);
                            break;
                        case AISabotageType.FireAlarm:
                            pickedSabotage = new SabotageFireAlarm(Station.TechTree, TechData.TechType.fire_alarm);
                            break;
                        case AISabotageType.JammingTransmitter:
                            pickedSabotage = new SabotageJammingTransmitter(Station.TechTree, TechData.TechType.jamming_transmitter);
                            break;
                    }

                    if (pickedSabotage != null)
                    {
                        // An AI target is hit at once, unless a fire alarm or jammer of the same
                        // kind is already active there. Heavy metal radio can stack. A human
                        // target gets its own saboteur sent to a room, and TriggerSabotage runs
                        // when the saboteur arrives.
                        if (sabotageStation != Game.Instance.HumanPlayerStation)
                        {
                            bool sabotageEnabled = true;
                            foreach (Sabotage s in sabotageStation.ActiveSabotages)
                            {
                                if (s is SabotageFireAlarm && pickedSabotage is SabotageFireAlarm
                                || s is SabotageJammingTransmitter && pickedSabotage is SabotageJammingTransmitter)
                                {
                                    sabotageEnabled = false;
                                    break;
                                }
                            }

                            if (sabotageEnabled)
                                pickedSabotage.TriggerSabotageInSingleplayer(this, sabotageStation);
                        }
                        else
                        {
                            pickedSabotageRoom = null;
                            switch (pickedS)
                            {
                                case AISabotageType.HeavyMetalRadio:
                                    pickedSabotageRoom = sabotageStation.Floor.GetRandomProductionRoom();
                                    break;
                                case AISabotageType.FireAlarm:
                                    pickedSabotageRoom = sabotageStation.Floor.GetRandomRoom("cubefarm");
                                    break;
                                case AISabotageType.JammingTransmitter:
                                    pickedSabotageRoom = sabotageStation.Floor.GetRandomRoom("executive");
                                    break;
                            }

                            // A room that is missing or already sabotaged cancels the attempt.
                            if (pickedSabotageRoom != null && pickedSabotageRoom.ActiveSabotage == null)
                            {
                                Guy saboteur = sabotageStation.GetEmployeesByTag(Guy.GuyTags.Saboteur)[0];
                                saboteur.ActiveJobManager.SetTask(saboteur, new AIOpenRoom(pickedSabotageRoom, GameData.Instance.AIData.GetSaboteurWaitingTime(), false, 0, TriggerSabotage), false);
                            }
                        }
                    }
                }
            }

            // Sends the avatar back to the elevator if nothing else is queued.
            if (Avatar.ActiveJobManager.GetGuyData(Avatar).NextTask == null)
            {
                Avatar.ActiveJobManager.SetTask(Avatar, new AIOpenRoom(lobby.LobbyElevator, 0, true), false);
            }
        }

        /// <summary>
        /// Uses the sabotage and room stored by OrderSabotage, then sends the human station's
        /// saboteur back to the reception point.
        /// </summary>
        void TriggerSabotage()
        {
            pickedSabotage.TriggerSabotage(this, pickedSabotageRoom);
            Guy saboteur = Game.Instance.HumanPlayerStation.GetEmployeesByTag(Guy.GuyTags.Saboteur)[0];
            if (saboteur.ActiveJobManager.GetGuyData(saboteur).NextTask == null)
            {
                Room reception = Game.Instance.HumanPlayerStation.Floor.GetRoomsOfType("reception")[0];
                saboteur.ActiveJobManager.SetTask(saboteur, new AIOpenRoom(reception.ScenePoints["Saboteur"].Location, 0, true), true);
            }
        }

        public void OnHeavyMetalRadioTriggered(Sabotage sabotage)
        {
            tomorrowsCostFactor = GameData.Instance.AIData.GetHeavyMetalEffect(difficulty, sabotage.Level);
        }

        /// <summary>
        /// While IsSabotaged is set, the Production progress reports level 0. The end is scheduled
        /// hoursDown hours and one minute later, but only if that is before end_hour. Otherwise the
        /// next morning clears it.
        /// </summary>
        public void OnFirealarmTriggered(Sabotage sabotage)
        {
            progressManager.Production.IsSabotaged = true;
            int hoursDown = GameData.Instance.AIData.GetFireAlarmDuration(difficulty, sabotage.Level);
            TimeData time = Game.Instance.Time.GetCurrentTimeData() + new TimeData(hoursDown, 1);
            if (time < new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour), 0))
            {
                Game.Instance.Time.ControlledServerUpdater.Add(new DayTimeData(Game.Instance.Time.WorkDay, time), OnFireAlarmEnding);
            }
        }

        public void OnFireAlarmEnding(DayTimeData time)
        {
            progressManager.Production.IsSabotaged = false;
        }

        /// <summary>
        /// Minutes from now until the block's first slot, split into factor + 1 parts. Example: 90
        /// minutes with factor 2 gives 30.
        /// </summary>
        int GetMaxWaitingMinutes(int factor)
        {
            TimeData firstScheduleStart = Station.Channels[0].ScheduleOfToday.Slots[scheduleStartSlot].Time;
            int minutes = Game.Instance.Time.GetCurrentTimeData().DifferenceInMinutes(firstScheduleStart);
            return minutes / (factor + 1);
        }

        /// <summary>
        /// Compares delegates by equality, which matches entries that have the same target and
        /// method.
        /// </summary>
        bool AlreadyAssigned(Action task)
        {
            bool result = false;
            foreach (var t in timeTable)
            {
                if (t.Item2 == task)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Re-runs ad assignment on today's schedule using the current organizer.
        /// </summary>
        public void OnAdContractEnded()
        {
            scheduleOrganizer.SetAds(Station.Channels[0].ScheduleOfToday);
        }

        protected override void OnGameOver()
        {
            base.OnGameOver();

            Game.Instance.Time.UpdaterCurrentDayEnding.Remove(this);
            Game.Instance.Time.UpdaterNextHour.Remove(this);
            Game.Instance.Time.UpdaterLogicFrame.Remove(this);
        }

        /// <summary>
        /// Calls to these methods are removed unless DEBUG is defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        void _ShowMoney()
        {
        }

        [System.Diagnostics.Conditional("DEBUG")]
        void _ShowSchedule()
        {
            Schedule schedule = Station.Channels[0].ScheduleOfToday;
            for (int i = 0; i < schedule.Slots.Count; i++)
            {
                ScheduledTelecast st = schedule.Slots[i].ScheduledTelecast;
                if (st == null)
                    continue;
                string txt = String.Format("{0}/{1} Sterne ({2}) {3}", st.Telecast.Rating.Novelty, st.Telecast.Rating.Value, _GetGenreAsString(st.Telecast), st.Telecast.ToString());
            }
        }

        [System.Diagnostics.Conditional("DEBUG")]
        void _ShowSabotage(Station sabotageStation, Sabotage pickedSabotage)
        {
            string txt = String.Empty;
            if (sabotageStation.Players[0] is HumanPlayer)
            {
                txt = String.Format("Sabotiere HumanPlayer mit {0} (Level {1})", pickedSabotage.Title, pickedSabotage.Level);
            }
            else
            {
                txt = String.Format("Sabotiere Station {0} mit {1} (Level {2})", sabotageStation.ObjectId, pickedSabotage.Title, pickedSabotage.Level);
            }
        }

        /// <summary>
        /// Series, show and movie categories are mapped to their genre enum names; any other
        /// category leaves the genre empty.
        /// </summary>
        string _GetGenreAsString(Telecast t)
        {
            string genre = String.Empty;
            switch (t.TopLevelCategory)
            {
                case TelecastType.Series:
                    genre = ((GenreSeries)t.GetGenreAsInt()).ToString();
                    break;
                case TelecastType.Show:
                    genre = ((GenreShow)t.GetGenreAsInt()).ToString();
                    break;
                case TelecastType.Movie:
                    genre = ((GenreMovie)t.GetGenreAsInt()).ToString();
                    break;
            }
            return string.Format("{0} + {1}", t.TopLevelCategory, genre);
        }
    }
}
