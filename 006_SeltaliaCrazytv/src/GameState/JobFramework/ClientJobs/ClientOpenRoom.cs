/*
 * Client half of OpenRoom: built on the server from the job's guy and room, it opens the room
 * popup on its first client update.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState.JobFramework.ClientJobs
{
    /// <summary>
    /// Opens the room's popup on the client whose own avatar reached the room.
    /// </summary>
    [Serializable]
    public class ClientOpenRoom : ClientJob
    {
        protected readonly NetworkVar<Room> room;

        public ClientOpenRoom(int objectId) : base(objectId) { }

        public ClientOpenRoom(OpenRoom job) : base(job.Guy)
        {
            room.Set(job.Room);
        }

        protected override void ClientStart()
        {
            Player local = Game.Instance.GetLocalPlayer();
            // Only the client whose avatar has the guy's object id opens it; a missing player,
            // avatar, guy or room skips the popup.
            if (local != null && local.Avatar != null && Guy != null && local.Avatar.ObjectId == Guy.ObjectId && (Room)room != null)
                ClientMain.ModeGame.ShowRoomPopup(room, false);
        }
    }
}
