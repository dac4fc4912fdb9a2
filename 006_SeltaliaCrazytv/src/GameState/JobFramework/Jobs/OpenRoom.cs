/*
 * Server-side job in which a guy opens a room; its client half is a ClientOpenRoom built around
 * this job instance. On its first server run in a multiplayer game, and only when the room's type
 * id is "kitchen", it looks among the players of the room's elevator station for the player whose
 * avatar is the acting guy. That player's station id is then recorded in
 * Game.Instance.KitchenStations, at most once.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.ClientJobs;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    [Serializable]
    public class OpenRoom : ClientProxyJob
    {
        protected Room room;

        public Room Room
        {
            get { return room; }
        }

        public OpenRoom(Guy guy, Room room)
            : base(guy)
        {
            this.room = room;
        }

        protected override ClientJob CreateClientJob()
        {
            // Pairs this job with its client-side counterpart, which is given this job instance.
            return new ClientOpenRoom(this);
        }

        protected override void ServerFirstRun()
        {
            base.ServerFirstRun();

            if (GameSettings.Instance.IsMultiplayer && //multiplayer game?
                this.Room.RoomTypeId == "kitchen") //room is kitchen?
            {
                foreach (Player p in ((Station)Room.ElevatorStation).Players)
                {
                    //executing player is opening the room
                    if (p.Avatar != null && this.Guy.ObjectId == p.Avatar.ObjectId)
                    {
                        bool alreadyAdded = false;
                        // The linear scan keeps KitchenStations free of duplicate station ids, so
                        // opening a kitchen again for the same station adds nothing.
                        foreach (int currentStationId in Game.Instance.KitchenStations) //is the station currently in game?
                        {
                            if (currentStationId == p.Station.ObjectId)
                            {
                                alreadyAdded = true;
                            }
                        }
                        if (!alreadyAdded)
                        {
                            Game.Instance.KitchenStations.Add(p.Station.ObjectId);
                        }
                    }
                }
            }
        }
    }
}
