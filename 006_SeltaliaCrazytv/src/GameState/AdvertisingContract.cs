/*
 * Tracks a signed advertising deal on the server. Signing copies the offer's advertisement,
 * records the start work day and the original broadcast target, and registers the contract with
 * the simulation updater. On each tick, _CurrentStatus counts broadcasts and viewers from channels
 * airing the advertisement that minute and persists them. On_SimulationUpdate then rewrites the
 * advertisement's remaining broadcasts and decides success or failure. Either outcome pays or
 * charges the station, raises a done event, removes the contract from inventory, archive and
 * channels, and unregisters it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Network;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class AdvertisingContract : GameObject, IDisposable
    {
        /// <summary>
        /// Bit flags that can be combined in one evaluation; _FailCodes masks the goal bits
        /// (Broadcasts, ViewersPerBreak, TotalViewers) but not Timelimit or Success.
        /// </summary>
        public enum EvalStatus
        {
            Unset = 0,
            Success = 1,
            Timelimit = 1 << 1,
            Broadcasts = 1 << 2,
            ViewersPerBreak = 1 << 3,
            TotalViewers = 1 << 4,
            _FailCodes = Broadcasts | ViewersPerBreak | TotalViewers
        }

        #region Network Variables

        protected readonly NetworkVar<Advertisement> advertisement;
        protected readonly NetworkVar<Player> signee;

        /// <summary>
        /// Counts carried between ticks; _CurrentStatus starts from these and writes them back only
        /// on a tick where the advertisement aired.
        /// </summary>
        protected readonly NetworkVar<int> previousBroadcasts;
        protected readonly NetworkVar<long> previousTotalViewers;
        protected readonly NetworkVar<int> dayOfContract;

        // to save progress on success as well
        protected readonly NetworkVar<EvalStatus> reasonOfFailure;
        /// <summary>
        /// Outcome of the show now airing: cleared at the show's start, set to ViewersPerBreak when
        /// a break misses its viewer minimum, otherwise Success after a counted break.
        /// </summary>
        protected readonly NetworkVar<EvalStatus> lastShowStatus;
        /// <summary>
        /// Target captured at signing, because the advertisement's own Broadcasts is later
        /// overwritten with the remaining count.
        /// </summary>
        protected readonly NetworkVar<int?> requiredBroadcasts;

        #endregion

        public AdvertisingContract(int objectId) : base(objectId)
        {
        }

        /// <summary>
        /// Unset marks the contract as still running; state is filled before the object is
        /// initialized as a new, non-save-game object.
        /// </summary>
        public AdvertisingContract(Player signee, AdvertisingOffer offer)
        {
            reasonOfFailure.Set(EvalStatus.Unset);
            SignOffer(signee, offer);
            this.OnInitObject(false);
        }

        /// <summary>
        /// Only newly created contracts are registered here; loading a save game skips it.
        /// </summary>
        protected override void OnInitObjectServer(bool isSaveGame)
        {
            if (!isSaveGame) 
                Game.Instance.Time.UpdaterSimulation.Add(this);
            
            base.OnInitObjectServer(isSaveGame);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _RemoveCheck();
            }
            base.Dispose(isDisposing);
        }

        #region Properties

        public Advertisement Advertisement
        {
            get { return advertisement; }
        }

        private Player Signee
        {
            get { return signee; }
        }

        public int DayOfContract
        {
            get { return dayOfContract; }
        }

        public EvalStatus ReasonOfFailure
        {
            get { return reasonOfFailure; }
        }

        public EvalStatus LastShowStatus
        {
            get { return lastShowStatus; }
        }

        public int? RequiredBroadcasts
        {
            get { return requiredBroadcasts; }    
        }

        #endregion

        // init methods

        private void SignOffer(Player signee, AdvertisingOffer offer)
        {
            // The advertisement is validated before any state or the station's contract list is
            // touched.
            offer.Advertisement.CheckValid();
            this.signee.Set(signee);
            this.advertisement.Set(offer.Advertisement);

            signee.Station.AdvertisingContracts.Add(this);

            Game.Instance.Elevator.NeutralStation.Floor.GetRoomsOfType("adagency");

            dayOfContract.Set(Game.Instance.Time.WorkDay);
            requiredBroadcasts.Set(offer.Advertisement.Broadcasts);
        }

        // evaluation methods

        private void _RemoveCheck()
        {
            Game.Instance.Time.UpdaterSimulation.Remove(this);
        }

        /// <summary>
        /// The reason built here only holds Timelimit, Broadcasts or TotalViewers. With no goal bit
        /// set the contract succeeds at once, even before its limit; unmet goals fail it only once
        /// Timelimit is also set, otherwise it keeps running.
        /// </summary>
        public override void On_SimulationUpdate()
        {
            base.On_SimulationUpdate();

            Advertisement ad = advertisement;
            EvalStatus reason = EvalStatus.Unset;

            // ************ current status

            int days;
            int broadcasts;
            long totalViewers;
            _CurrentStatus(out days, out broadcasts, out totalViewers);

            // remaining broadcasts
            if (RequiredBroadcasts.HasValue && ad.Broadcasts != null)
            {
                // Example: a target of 5 with 3 counted leaves 2, keeping the Broadcasts bit set;
                // 6 counted clamps to 0.
                int remaining = RequiredBroadcasts.Value - broadcasts;
                ad.Broadcasts = (remaining < 0) ? 0 : remaining;
            }

            // timelimit
            if (days > ad.TimeLimit)
                reason |= EvalStatus.Timelimit;

            // broadcasts
            if (ad.Broadcasts != null && ad.Broadcasts > 0)
                reason |= EvalStatus.Broadcasts;

            // total viewers
            if (ad.TotalViewers != null && totalViewers < ad.TotalViewers)
                reason |= EvalStatus.TotalViewers;

            // ************ success/failure determination
            if ((reason & EvalStatus._FailCodes) == 0)
            {
                // we got all through at fail checks yet
                reasonOfFailure.Set(EvalStatus.Success);
                _DoSuccessAction();
            }
            else if ((reason & EvalStatus.Timelimit) != 0)
            {
                // set failure reason 
                reasonOfFailure.Set(reason);

                // we failed
                _DoFailAction();
            }

            // After an outcome is recorded the contract stops receiving ticks.
            if (ReasonOfFailure != EvalStatus.Unset)
                _RemoveCheck();
        }

        /// <summary>
        /// The signing day counts as day 1, so a contract signed on work day 10 reports 3 days on
        /// day 12.
        /// </summary>
        private void _CurrentStatus(out int days, out int broadcasts, out long totalViewers)
        {
            // return previous values
            days = 1 + Game.Instance.Time.WorkDay - dayOfContract; // spans at least one day
            broadcasts = previousBroadcasts;
            totalViewers = previousTotalViewers;

            // if we're finished early and no show plays the advertisement, the last status should be success
            bool showPlayed = false;

            // check all channels
            var time = Game.Instance.Time.GetCurrentTimeData();

            // Each channel of the signee's station is checked, so the same break airing on several
            // channels in one minute counts once per channel.
            foreach (Channel channel in Signee.Station.Channels)
            {
                // are we still having a channel to broadcast in?
                if (!channel.ScheduleOfToday.TimeInSchedule(time))
                {
                    // Skips this channel; progress counted from other channels in this tick is
                    // still stored.
                    continue;
                }

                // find movie playing with the advertisement
                TimeData center;

                if (!channel.ScheduleOfToday.TryGetCenterTimeData(time, out center))
                {
                    continue;
                }

                // reset status here so the param is correct after each telecast
                TimeData showStart = Schedule.SlotStepper.SetStep(channel.ScheduleOfToday.GetTelecast(time).StartSlot).Position;
                // The start is found by stepping the slot stepper to the current telecast's start
                // slot; one minute after it, the per-show status is cleared.
                if (showStart + TimeData.OneMinute == Game.Instance.Time) // start of this show
                    lastShowStatus.Set(EvalStatus.Unset);

                // does play?
                if (center + TimeData.OneMinute != Game.Instance.Time)
                    continue;

                // A break counts only on the tick one minute after the center time, and only if
                // the channel's advertisement has this contract's ObjectId.
                Advertisement showAd = channel.CurrentAdvertisement;
                if (showAd == null || showAd.ObjectId != Advertisement.ObjectId)
                    continue;

                // played!
                long viewershipThisShow =
                    channel.Station.Stats.
                    WatchStats[channel].
                    GetCount(Game.Instance.Time.GetCurrentDayTimeData(), advertisement);

                // Null ViewersPerBreak means any audience qualifies. Example: minimum 1000 with
                // 800 watching adds no broadcast and marks the show ViewersPerBreak, yet the 800
                // still join the total.
                if (showAd.ViewersPerBreak == null || viewershipThisShow >= showAd.ViewersPerBreak)
                {
                    // update this values
                    ++broadcasts;
                    // A break in a Movie telecast counts as two broadcasts.
                    if (channel.CurrentProgram.Telecast is Movie)
                        ++broadcasts; // 2 reps for movies
                }
                else
                    lastShowStatus.Set(EvalStatus.ViewersPerBreak);

                totalViewers += viewershipThisShow;

                showPlayed = true;
            }

            // Without a counted airing nothing is persisted and the outs equal the stored values.
            if (!showPlayed)
                return;

            // still running but the current show played; set this maybe for the next run
            if (LastShowStatus == EvalStatus.Unset)
                lastShowStatus.Set(EvalStatus.Success);

            // update persistence
            previousBroadcasts.Set(broadcasts);
            previousTotalViewers.Set(totalViewers);
        }

        #region Apply Contract

        private void _DoSuccessAction()
        {
            Logging.Info("Advertisement Contract " + ObjectId + " for " + Advertisement.AdvertisingCompany.Id +
                         " finished successfully");

            Signee.Station.Stats.AdvertisementSucceeded();
            Signee.Station.IncreaseMoney(Advertisement.Value, MoneyIncreaseReason.AdvertisementSigned);

            AudioManager.PlayEffect("adwin", Signee.Station);

            GameEventManager.ServerInstance.CallGameEvent(
                new ConditionArgs(
                    Signee.Station, new Condition_Done(this, true, true)));
            _DeleteContract();
        }

        private void _DoFailAction()
        {
            Logging.Info("Advertisement Contract " + ObjectId + " for " + Advertisement.AdvertisingCompany.Id +
                         " FAILED; penalty applied");

            // The failure path charges the penalty instead of paying the value.
            Signee.Station.DecreaseMoney(Advertisement.Penalty, MoneyDecreaseReason.AdvertisementFailed);

            AudioManager.PlayEffect("adlose", Signee.Station);

            GameEventManager.ServerInstance.CallGameEvent(
                new ConditionArgs(
                    Signee.Station, new Condition_Done(this, false, true)));
            _DeleteContract();
        }

        /// <summary>
        /// Removes the contract from inventory and archive, pulls its advertisement from every
        /// station channel, notifies a custom AI signee and unregisters from the updater.
        /// </summary>
        private void _DeleteContract()
        {
            // delete it from the birfcase (inventory) and archive
            Player player = signee;

            // Looping until Contains is false removes duplicate entries, not just the first.
            while (player.Avatar.Inventory.Contains(this))
                player.Avatar.Inventory.Remove(this);

            while (player.Station.ArchiveAdvertisingContracts.Contains(this))
                player.Station.ArchiveAdvertisingContracts.Remove(this);

            // and make it disappear from all channels
            foreach (Channel channel in Signee.Station.Channels)
                channel.RemoveAdvertisement(this.Advertisement);

            if (Signee is AiPlayerCustom)
                (Signee as AiPlayerCustom).OnAdContractEnded();

            _RemoveCheck();
        }

        #endregion

        /// <summary>
        /// Last work day inside the limit: signed on day 10 with TimeLimit 3 gives 12; on day 13
        /// days is 4 and Timelimit is set.
        /// </summary>
        public int GetEndOfContract()
        {
            return dayOfContract + Advertisement.TimeLimit - 1;
        }

        /// <summary>
        /// Ticks overwrite Broadcasts with the remaining count; no requirement gives 0.
        /// </summary>
        public int GetRemainingBroadcasts()
        {
            if (Advertisement.Broadcasts != null)
                return Advertisement.Broadcasts.Value;

            return 0;
        }
    }
}
