/*
 * Server-side handling of a client's request to move its avatar to a clicked cell and world point.
 * Handle frees any scene point the avatar holds, then replaces its active task with either opening
 * the room at that cell or a plain move. In multiplayer, outside the lobby, it then updates which
 * stations count as having their kitchen in use.
 */
using System;
using System.Drawing;
using Seltalia.Util.LogSystem;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState.JobFramework.Tasks;
using Mogre;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{

    [Serializable]
    public class AvatarMoveMessage : Message
    {
        public const byte ID = 3;

        protected Point cell;
        protected Vector3 hitPoint;

        public override byte MessageType
        {
            get { return AvatarMoveMessage.ID; }
        }

        public AvatarMoveMessage()
        {
        }

        public AvatarMoveMessage(Point cell, Vector3 hitPoint)
        {
            this.cell = cell;
            this.hitPoint = hitPoint;
        }

        public override void Handle(Game gameState, Player player)
        {

            Avatar avatar = player.Avatar;

            // Uses the station for the player's current floor level; its floor resolves the
            // clicked cell to a room.
            Seltalia.Crazytv.GameState.ElevatorStation station = Game.Instance.Elevator.GetStation(player.FloorLevel);

            if (!avatar.Controllable)
            {//user not allowed to control the avatar
                return;
            }

            // The avatar is sent to the exact hit point with zero rotation.
            PositionAndOrientation posAndOrient = new PositionAndOrientation(hitPoint, new Radian(0));
                
            Seltalia.Crazytv.GameState.Room targetRoom = station.Floor.GetRoomAtCell(cell);
            

            
                // The held scene point is released on both sides: the point's Occupier and the
                // avatar's own reference.
                if (avatar.OccupiedScenePoint != null)
                {
                    avatar.OccupiedScenePoint.Occupier = null;
                    avatar.OccupiedScenePoint = null;
                }
            

            // Any room other than a corridor gets the open-room task; a corridor or a cell without
            // a room gets a plain move.
            if (targetRoom != null && targetRoom.RoomTypeId != "corridor")
            { //open the room!
                player.Avatar.ActiveJobManager.SetTask(player.Avatar, new AvatarOpenRoom(posAndOrient, targetRoom), true);
            }
            else
            { //just go there
                player.Avatar.ActiveJobManager.SetTask(player.Avatar, new Move(posAndOrient, false), true);
            }

            if (station.Floor.IsLobby) return;

            if (targetRoom == null || !targetRoom.IsRoom) return; //he's entering the corridor or another room
            Seltalia.Crazytv.GameState.Room currentRoom = station.Floor.GetRoomAtCell(avatar.CellPosition);
            if (GameSettings.Instance.IsMultiplayer)
            { //multiplayer only
                if (currentRoom == null || targetRoom == currentRoom) return; //he's not changing to another topic's room

                // Applies only when the viewed station is the player's own and the avatar is in
                // its kitchen. The station is then removed from KitchenStations unless another
                // player of that station is still in a kitchen room.
                if (player.Station.ObjectId == station.ObjectId && currentRoom.RoomTypeId == "kitchen")
                {//he's leaving his station's kitchen, make it available
                    bool anotherPlayerInKitchen = false;
                    foreach (Player anotherPlayer in player.Station.Players)
                    {
                        if (anotherPlayer.ObjectId != player.ObjectId && anotherPlayer.Avatar.GetCurrentRoom() != null
                            && anotherPlayer.Avatar.GetCurrentRoom().RoomTypeId == "kitchen"
                            && anotherPlayer.Station.ObjectId == station.ObjectId)
                        {
                            anotherPlayerInKitchen = true;
                        }

                    }
                    if(!anotherPlayerInKitchen)
                        Game.Instance.KitchenStations.Remove(player.Station.ObjectId);
                }
            }
        }

    }
}
