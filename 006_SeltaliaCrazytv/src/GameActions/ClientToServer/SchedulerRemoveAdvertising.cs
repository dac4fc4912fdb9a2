/*
 * Removes the advertisement at a given time from a schedule. Only the schedule id and the time are
 * sent, because the slot is found by its time.
 */
using System;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class SchedulerRemoveAdvertising : Message
    {
        public const byte ID = 26;

        protected int scheduleId;
        protected TimeData time;

        public override byte MessageType
        {
            get { return SchedulerRemoveAdvertising.ID; }
        }

        public SchedulerRemoveAdvertising()
        {
        }

        public SchedulerRemoveAdvertising(Schedule schedule, TimeData time)
        {
            this.scheduleId = schedule.ObjectId;
            this.time = time;
        }

        public override void Handle(Game gameState, Player player)
        {
            Schedule schedule = (Schedule) gameState.GetObject(scheduleId);
            schedule.RemoveAdvertisement(time);

            // Sends the resulting schedule to the sending player's station in a
            // SchedulerUpdateMessage.
            Game.Instance.SendMultipleAddressMessage(player.Station, new SchedulerUpdateMessage(schedule));
        }
    }
}
