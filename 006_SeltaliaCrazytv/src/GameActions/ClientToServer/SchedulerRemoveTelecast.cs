/*
 * Removes the telecast at a given time from a schedule on the server, then sends the updated
 * schedule to the sending player's station.
 */
using System;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class SchedulerRemoveTelecast : Message
    {
        public const byte ID = 27;

        protected int scheduleId;
        protected TimeData time;

        public override byte MessageType
        {
            get { return SchedulerRemoveTelecast.ID; }
        }

        public SchedulerRemoveTelecast()
        {
        }

        public SchedulerRemoveTelecast(Schedule schedule, TimeData time)
        {
            // The time identifies the slot; no telecast id is carried.
            this.scheduleId = schedule.ObjectId;
            this.time = time;
        }

        public override void Handle(Game gameState, Player player)
        {
            Schedule schedule = (Schedule) gameState.GetObject(scheduleId);
            schedule.RemoveTelecast(time);

            Game.Instance.SendMultipleAddressMessage(player.Station, new SchedulerUpdateMessage(schedule));
        }
    }
}
