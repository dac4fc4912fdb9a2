/*
 * Places a telecast in a schedule at a given time, mirroring the advertising version; both objects
 * are resolved from ids on the server.
 */
using System;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class SchedulerAddTelecast : Message
    {
        public const byte ID = 25;

        protected int scheduleId;
        protected TimeData time;
        protected int telecastId;

        public override byte MessageType
        {
            get { return SchedulerAddTelecast.ID; }
        }

        public SchedulerAddTelecast()
        {
        }

        public SchedulerAddTelecast(Schedule schedule, TimeData time, Telecast telecast)
        {
            scheduleId = schedule.ObjectId;
            this.time = time;
            this.telecastId = telecast.ObjectId;
        }

        public override void Handle(Game gameState, Player player)
        {
            Schedule schedule = (Schedule) gameState.GetObject(scheduleId);
            // Both lookups use direct casts, so an id that names another type throws before the
            // schedule changes.
            Telecast telecast = (Telecast) gameState.GetObject(telecastId);
            schedule.AddTelecast(time, telecast);

            // The updated schedule is sent back to the sending player's station.
            Game.Instance.SendMultipleAddressMessage(player.Station, new SchedulerUpdateMessage(schedule));
        }
    }
}
