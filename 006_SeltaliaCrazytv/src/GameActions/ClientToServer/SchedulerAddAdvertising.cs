/*
 * Places an advertisement into a schedule at a given time on the server. The schedule and the
 * advertisement are sent as object ids, and the time is sent as a value.
 */
using System;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class SchedulerAddAdvertising : Message
    {
        public const byte ID = 24;

        protected int scheduleId;
        protected TimeData time;
        protected int advertisementId;

        public override byte MessageType
        {
            get { return SchedulerAddAdvertising.ID; }
        }

        public SchedulerAddAdvertising()
        {
        }

        public SchedulerAddAdvertising(Schedule schedule, TimeData time, Advertisement advertisement)
        {
            scheduleId = schedule.ObjectId;
            this.time = time;
            this.advertisementId = advertisement.ObjectId;
        }

        public override void Handle(Game gameState, Player player)
        {
            Schedule schedule = (Schedule) gameState.GetObject(scheduleId);
            // Both lookups use direct casts, so an id that names another type throws before the
            // schedule changes.
            Advertisement advertisement = (Advertisement) gameState.GetObject(advertisementId);
            schedule.AddAdvertisement(time, advertisement);

            // After the change, the whole schedule goes back in a SchedulerUpdateMessage to the
            // sending player's station through SendMultipleAddressMessage.
            Game.Instance.SendMultipleAddressMessage(player.Station, new SchedulerUpdateMessage(schedule));
        }
    }
}
