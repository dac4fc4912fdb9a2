/*
 * Asks the server to remove the room at a grid position in the sending player's station, by
 * passing the position to the station's room builder.
 */
using System;
using System.Drawing;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class RemoveRoomMessage : Message
    {
        public const byte ID = 6;

        /// <summary>
        /// The constructor sets this from the room position the client supplies.
        /// </summary>
        public Point position;

        public override byte MessageType
        {
            get { return RemoveRoomMessage.ID; }
        }

        public RemoveRoomMessage()
        {
        }

        public RemoveRoomMessage(Point roomPosition)
        {
            position = roomPosition;
        }

        public override void Handle(Game gameState, Player player)
        {
            RemoveRoom(player);
        }

        private void RemoveRoom(Player player)
        {
            player.Station.RoomBuilder.RemoveRoom(position);
        }
    }
}
