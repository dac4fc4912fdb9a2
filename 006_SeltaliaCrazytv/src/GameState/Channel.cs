/*
 * Keeps a station channel's broadcast state: a rolling window of per-day schedules, today's
 * schedule, the telecast and advertisement now airing, and lead-in audience data. Game time drives
 * it: OnNextDay clears what is airing, rebuilds the schedule window from the current work day and
 * selects today's schedule, and OnNextSlot then advances the program and afterwards the
 * advertisement. A program change ends the old telecast, may raise unpopular events, drop stale
 * telecasts or clone a new series episode, and starts the next one with an air event. On the
 * server, a switch from news to non-news collects lead-in through an audience calculation
 * callback.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using System.Security.Permissions;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class Channel : GameObject
    {
        #region Fields
        /// <summary>
        /// Networked reference to the schedule used by slot handling; OnNextDay sets it through
        /// ScheduleOf after the window is rebuilt.
        /// </summary>
        protected readonly NetworkVar<Schedule> scheduleOfToday;
        /// <summary>
        /// Ordered by ascending WorkDay with one schedule per consecutive day, which ScheduleOf
        /// relies on to index by day.
        /// </summary>
        protected readonly GameObjectList<Schedule> channelSchedules;
        /// <summary>
        /// Holds the real airing telecast; the public getter hides it while the station is jammed,
        /// so slot handling reads it through CurrentProgramDisregardingJammer.
        /// </summary>
        protected readonly NetworkVar<ScheduledTelecast> currentProgram;
        protected readonly NetworkVar<Advertisement> currentAdvertisement;
        /// <summary>
        /// Not readonly because Dispose sets it to null; the private constructor creates it.
        /// </summary>
        protected WatchData leadIn;
        protected readonly NetworkVar<Station> station;
        #endregion

        #region Properties
        public Schedule ScheduleOfToday
        {
            get
            {
                return (Schedule)scheduleOfToday;
            }

            set
            {
                scheduleOfToday.Set(value);
            }
        }

        public GameObjectList<Schedule> ChannelSchedules
        {
            get
            {
                return channelSchedules;
            }
        }

        public ScheduledTelecast CurrentProgram
        {
            get
            {
                // While the station is jammed this yields null even though a telecast is still
                // scheduled and airing.
                if (!Station.IsJammed)
                {
                    return (ScheduledTelecast)currentProgram;
                }
                return null;
            }
        }

        public ScheduledTelecast CurrentProgramDisregardingJammer
        {
            get
            {
                return (ScheduledTelecast)currentProgram;
            }
        }

        public Advertisement CurrentAdvertisement
        {
            get
            {
                // Same jammer rule as CurrentProgram: null while jammed.
                if (!Station.IsJammed)
                {
                    return (Advertisement)currentAdvertisement;
                }
                return null;
            }
        }

        public Advertisement CurrentAdvertisementDisregardingJammer
        {
            get
            {
                return (Advertisement)currentAdvertisement;
            }
        }

        public WatchData LeadIn
        {
            get
            {
                return leadIn;
            }
        }

        public Station Station
        {
            get
            {
                return (Station)station;
            }
        }

        #endregion

        #region CTOR
        /// <summary>
        /// Only hands objectId to the base class; unlike the private constructor it neither creates
        /// leadIn nor registers for simulation updates.
        /// </summary>
        public Channel(int objectId)
            : base(objectId)
        { }

        /// <summary>
        /// Creates an empty lead-in and adds the channel to the simulation updater so
        /// On_SimulationUpdate gets called.
        /// </summary>
        private Channel()
        {
            leadIn = new WatchData();
            Game.Instance.Time.UpdaterSimulation.Add(this);
        }

        /// <summary>
        /// The station is set before registration so the audience calculator and station stats can
        /// read Station; each registration is skipped when its target is null.
        /// </summary>
        public static Channel Create(Game game, Station station)
        {
            Channel result = new Channel();
            result.station.Set(station);
            if (game.AudienceCalculator != null)
            {
                game.AudienceCalculator.RegisterChannel(result);
            }
            if (station.Stats != null)
            {
                station.Stats.AddChannel(result);
            }
            return result;
        }

        #endregion

        #region Audience

        /// <summary>
        /// Passed to the audience calculator as a FinishAudienceCalulation callback and ignored for
        /// channels not in qualifiedChannels. The novelty term is Novelty divided by Novelty raised
        /// to the exponent, i.e. Novelty to the power (1 - exponent): novelty 4 with exponent 0.5
        /// gives 4 / 2 = 2.
        /// </summary>
        void LeadInCalculation(Telecast tele, float factor, float maxWeight,
            int techLevel, int qualityLevel, AudienceCategory audience, List<Channel> qualifiedChannels, Dictionary<Channel, WatchData> result)
        {
            if (!qualifiedChannels.Contains(this))
            {
                return;
            }
            float exponent = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.audience_calculation_exponent);
            float leadInPercentage = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.lead_in_percentage);
            float genreInterest = GameData.Instance.GenreData.GetInterest(audience, CurrentProgram.Telecast);
            float novelty = CurrentProgram.Telecast.Rating.Novelty / (float)Math.Pow((double)CurrentProgram.Telecast.Rating.Novelty, (double)exponent);
            // With zero novelty and a positive exponent the term is 0/0, NaN, so the value falls
            // back to 0. Otherwise e.g. factor 1000, lead-in 0.2, interest 0.5, novelty term 2
            // gives 200, truncated to int.
            int value = float.IsNaN(novelty) ? 0 : (int)(factor * leadInPercentage * genreInterest * novelty);
            LeadIn.Add(techLevel, audience, value);
        }

        #endregion

        #region Utility

        // cleans the channel's lead-in and fanbase
        internal void ClearLeadInAndFanbase()
        {
            // Lead-in is cleared when nothing airs or the current telecast's last slot ends at or
            // before the next slot; a telecast that continues keeps its lead-in.
            if (CurrentProgram == null || CurrentProgram.Telecast == null || (CurrentProgram.StartSlot + CurrentProgram.Slots) <= ScheduleOfToday.GetNextSlot(Game.Instance.Time.CurrentSlotStartTime))
            {
                LeadIn.Clear();
                // Only series carry a fanbase here, so the cast to Series is limited to that
                // category.
                if (CurrentProgram != null && CurrentProgram.Telecast != null && CurrentProgram.Telecast.TopLevelCategory == TelecastType.Series)
                {
                    ((Series)CurrentProgram.Telecast).Fanbase.Clear();
                }
            }
        }

        // this updates programs and commercials and called on each new slot
        internal void OnNextSlot()
        {
            // Program handling runs first, so its end, unpopular and air events are raised before
            // the advertisement's air event for the same slot.
            _SetCurrentProgram();
            _SetCurrentAdvertisement();
        }

        // "localized name" for the station
        public string DerivedLocName
        {
            get
            {
                // The station's localized name; with channels present the 1-based position of this
                // channel is formatted in, e.g. index 0 becomes channel 1.
                string name = ClientMain.App.Loc[Station.NameId];
                // if the station has channels, the channel's number
                // is added to the name of the station
                if (Station.Channels.Count > 0)
                {
                    return ClientMain.AppData.Loc.Format("channel_name", name, (Station.Channels.IndexOf(this) + 1));
                }

                return name;
            }
        }

        #endregion

        #region Slot Management

        /// <summary>
        /// The telecast is started on the station before it becomes the current program, and the
        /// air event is raised last so handlers see the new program.
        /// </summary>
        private void StartNextTelecast(ScheduledTelecast nextTelecast)
        {
            nextTelecast.Telecast.StartTelecast(Station);

            // sets the current program..
            currentProgram.Set(nextTelecast);
            GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(Station, new Condition_Air(nextTelecast.Telecast)));
        }

        private void _SetCurrentProgram()
        {
            // At the off-air hour nothing is taken from the schedule: e.g. on-air hour 6 and
            // duration 20 give (6 + 20) % 24 = 2, so at hour 2 nextTelecast is null.
            ScheduledTelecast nextTelecast = Game.Instance.Time.Hour % 24
                == (GameSettings.Instance.OnAirHour + GameSettings.Instance.OnAirDuration) % 24
                ? null
                : ScheduleOfToday.GetTelecast(Game.Instance.Time.CurrentSlotStartTime);

            // if the next program is not a news, but the current program is a news,
            // it can be that the news is not quite interesting, so it's fan base
            // will be lost and it's also lose some (or all) of its lead in...
            if (!Game.Instance.IsClient
                && CurrentProgram != null
                && CurrentProgram.Telecast.TopLevelCategory == TelecastType.News
                && nextTelecast != null
                && nextTelecast.Telecast != null
                && nextTelecast.Telecast.TopLevelCategory != TelecastType.News)
            {
                // Calculate invokes LeadInCalculation for the slot's day and start time, adding to
                // this channel's lead-in before it is rescaled below.
                DayTimeData startTime = new DayTimeData(Game.Instance.Time.WorkDay, Game.Instance.Time.CurrentSlotStartTime);
                Game.Instance.AudienceCalculator.Calculate(
                    startTime,
                    new FinishAudienceCalulation(LeadInCalculation)
                );

                // Each audience category's lead-in is then scaled by that category's interest in
                // the next telecast's genre, so viewers who don't care for it drop off.
                foreach (AudienceCategory category in Enum.GetValues(typeof(AudienceCategory)))
                {
                    LeadIn.ScaleAmountOfPeople(category,
                        GameData.Instance.GenreData.GetInterest(category, nextTelecast.Telecast));
                }
            }

            // Outside schedule hours the airing telecast is ended even when jammed, the novelty
            // check runs only when not jammed, and the program is cleared without starting
            // anything.
            if (!ScheduleOfToday.TimeInSchedule(Game.Instance.Time.CurrentSlotStartTime))
            {
                if (CurrentProgramDisregardingJammer != null)
                {
                    CurrentProgramDisregardingJammer.Telecast.BroadcastEnds(this);
                    if (CurrentProgram != null)
                    {
                        CheckNoNoveltyTelecast();
                    }
                }

                currentProgram.Set(null);
                return;
            }

            // A telecast that spans several slots stays equal to nextTelecast and is not
            // restarted; only a real change ends the old one and starts the new one.
            if (nextTelecast != CurrentProgramDisregardingJammer)
            {
                if (CurrentProgramDisregardingJammer != null)
                {
                    CurrentProgramDisregardingJammer.Telecast.BroadcastEnds(this);
                    if (CurrentProgram != null)
                    {
                        CheckNoNoveltyTelecast();
                    }
                }

                if (nextTelecast != null)
                {
                    StartNextTelecast(nextTelecast);
                }
            }

            // Also covers the null case and unchanged telecasts; StartNextTelecast has already set
            // the same value when a new one started.
            currentProgram.Set(nextTelecast);
        }

        /// <summary>
        /// Reads CurrentProgram, which callers ensure is non-null. Movies are exempt; any other
        /// telecast whose novelty is zero or below raises an unpopular event and is taken out of
        /// the station archive or, if not there, out of each listed player's inventory that holds
        /// it.
        /// </summary>
        private void CheckNoNoveltyTelecast()
        {
            // wee need an rating for this test to be useful anyway
            if (CurrentProgram.Telecast.Rating == null)
            {
                return;
            }
            // if program's novelty is not positive..
            if (CurrentProgram.Telecast.Rating.Novelty <= 0 
                && CurrentProgram.Telecast.TopLevelCategory != TelecastType.Movie)
            {
                GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(
                    Station, new Condition_Unpopular(CurrentProgram.Telecast)));

                // ..and if it is in the archives
                if (Station.ArchiveTelecasts.Contains(CurrentProgram.Telecast))
                {
                    // remove from the archives
                    Station.ArchiveTelecasts.Remove(CurrentProgram.Telecast);
                }
                // if it's not in the archives, it should be in some player's inventory
                else
                {
                    foreach (Player player in Station.Players)
                    {
                        if (player.Avatar.Inventory.Contains(CurrentProgram.Telecast))
                        {
                            player.Avatar.Inventory.Remove(CurrentProgram.Telecast);
                        }
                    }
                }

                // new unpopular episode
                // checks the number of episodes againts the
                // number of episodes in the serie
                if (CurrentProgram.Telecast.TopLevelCategory == TelecastType.Series)
                {
                    CheckCreateNewEpisode(CurrentProgram.Telecast);
                }
            }
        }

        /// <summary>
        /// Acts on CurrentProgram. A new episode is cloned only while the serial is below its
        /// maximum episode count; its novelty is reset to its rating value so it starts fresh, and
        /// it joins both the serial and the archive.
        /// </summary>
        private void CheckCreateNewEpisode(Telecast telecast)
        {
            if (!CurrentProgram.Telecast.Serial.HasReachedMaxEpisodeCount)
            {
                // cloning it
                Series newEpisode = (Series)CurrentProgram.Telecast.Clone();
                newEpisode.TelecastName = CurrentProgram.Telecast.TelecastName.Clone();
                newEpisode.Rating.Novelty = newEpisode.Rating.Value;

                // adding it to the serie..
                newEpisode.Serial.AddEpisode(newEpisode);

                // ..and to the archive
                Station.ArchiveTelecasts.Add(newEpisode);
            }
        }

        /// <summary>
        /// Outside schedule hours the advertisement is cleared. When no block covers the slot the
        /// field is left as it was, and the air event is raised for any non-null advertisement that
        /// remains.
        /// </summary>
        private void _SetCurrentAdvertisement()
        {
            if (!ScheduleOfToday.TimeInSchedule(Game.Instance.Time.CurrentSlotStartTime))
            {
                currentAdvertisement.Set(null);
                return;
            }

            ScheduledTelecast block = ScheduleOfToday.GetTelecast(Game.Instance.Time.CurrentSlotStartTime);
            if (block != null)
            {
                currentAdvertisement.Set(block.Advertisement);
            }

            if ((Advertisement)currentAdvertisement != null)
            {
                GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(Station, new Condition_Air((Advertisement)currentAdvertisement)));
            }
        }

        #endregion

        #region SchedulingContainer

        /// <summary>
        /// Current program and advertisement are cleared first, and ScheduleOf is called only after
        /// the window is rebuilt, since it indexes the new list.
        /// </summary>
        internal void OnNextDay()
        {
            currentProgram.Set(null);
            currentAdvertisement.Set(null);
            CreateAndDisposeSchedules(Game.Instance.Time.WorkDay);
            scheduleOfToday.Set(ScheduleOf(Game.Instance.Time.WorkDay));
        }

        public void CreateAndDisposeSchedules(int firstDay)
        {
            // The window length comes from the station's tech tree, rounded: e.g. 3 days starting
            // at day 10 covers days 10, 11 and 12.
            int cnt = (int)Math.Round(Station.TechTree.modifyValue(TechData.Modifier.scheduler_daycount));
            int lastDay = firstDay + cnt - 1;

            // Existing schedules are copied out, the list is emptied, and each day in the window
            // reuses the schedule with a matching WorkDay or gets a new one, keeping the list in
            // day order.
            List<Schedule> schedulesToRemove = new List<Schedule>(channelSchedules);
            channelSchedules.Clear();
            for (int i = firstDay; i <= lastDay; i++)
            {
                bool found = false;
                foreach (Schedule schedule in schedulesToRemove)
                {
                    if (schedule.WorkDay == i)
                    {
                        channelSchedules.Add(schedule);
                        // Removing during the foreach is followed at once by break, so the
                        // enumeration of the changed list does not continue.
                        schedulesToRemove.Remove(schedule);
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // A new schedule spans end_hour minus on_air_start hours, begins at
                    // on_air_start:00 and uses minutes_per_slot, all from default tech values.
                    channelSchedules.Add(
                        new Schedule(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour) - Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start),
                            new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), 0),
                            Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.minutes_per_slot), i)
                    );
                }
            }

            // Schedules for days outside the new window were not taken back and are disposed here.
            foreach (Schedule schedule in schedulesToRemove)
            {
                schedule.Dispose();
            }
        }

        #endregion

        #region Updating Simutaniously

        public override void On_SimulationUpdate()
        {
            base.On_SimulationUpdate();
            // Watch data is recorded once per interval, when the current time modulo
            // TodayStatsInterval lands on Midnight, using the audience calculator's current result
            // for this channel.
            if (Game.Instance.Time.GetCurrentTimeData() % WatchStats.TodayStatsInterval == TimeData.Midnight)
            {
                Station.Stats.WatchStats[this].AddData(
                    Game.Instance.Time.GetCurrentDayTimeData(), Game.Instance.AudienceCalculator.CurrentResult[this]
                );
            }
        }

        #endregion

        #region Advertisement Management

        public void RemoveAdvertisement(Advertisement ad)
        {
            // The loop walks every schedule in ChannelSchedules. Only ad placements on
            // later days, or later today, are removed, so ads already aired stay recorded.
            for (int i = 0; i < this.ChannelSchedules.Count; i++)
            {
                Schedule schedule = this.ChannelSchedules[i];
                foreach (ScheduledTelecast telecast in schedule.GetTelecastsIterator())
                {
                    if (telecast.Advertisement == ad)
                    {
                        // The slot's start time is compared with the present, so a placement on a
                        // later day, or later today, is removed.
                        TimeData adStart = schedule.Slots[telecast.StartSlot].Time;
                        if (schedule.WorkDay > Game.Instance.Time.WorkDay || adStart > Game.Instance.Time.GetCurrentTimeData())
                        {
                            schedule.RemoveAdvertisement(adStart);
                        }
                    }
                }
            }
        }

        #endregion

        #region Release + Load
        /// <summary>
        /// Only on explicit disposal are the network references cleared, the lead-in dropped and
        /// each schedule disposed before the list is emptied.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                currentProgram.Set(null);
                scheduleOfToday.Set(null);
                leadIn = null;
                foreach (Schedule schedule in ChannelSchedules)
                {
                    schedule.Dispose();
                }
                ChannelSchedules.Clear();
            }
            base.Dispose(isDisposing);
        }
        #endregion

        #region Schedule manipulation
        /// <summary>
        /// Needs a non-empty list of consecutive days. E.g. days 10 to 12 (count 3) and day 11 give
        /// index 3 - 1 - (12 - 11) = 1; days outside the window return null.
        /// </summary>
        internal Schedule ScheduleOf(int day) {
            int lastDay = ChannelSchedules[ChannelSchedules.Count - 1].WorkDay;
            int firstDay = ChannelSchedules[0].WorkDay;

            if (day < firstDay || day > lastDay)
                return null;
            int arrayIndex = ChannelSchedules.Count - 1 - (lastDay - day); // all gameobjectlist is a simple List, indices are continous 0..n-1 numbered.
            return ChannelSchedules[arrayIndex];
        }

        /// <summary>
        /// The window's final day is the last schedule's WorkDay, as the list is kept in day order.
        /// </summary>
        internal int LastDay() {
            return ChannelSchedules[ChannelSchedules.Count - 1].WorkDay;
        }
        #endregion

    }
}
