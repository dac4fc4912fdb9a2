/*
 * Builds rooms that a client requests. Handle pairs the three parallel lists by index into Room
 * objects on the player's station and hands them all to the station's room builder in one call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class BuildRoomMessage : Message
    {
        public const byte ID = 5;

        public List<Point> positions;
        public List<Orientation> orientations;
        public List<String> types;

        public override byte MessageType
        {
            get { return BuildRoomMessage.ID; }
        }

        public BuildRoomMessage()
        {
        }

        public override void Handle(Game gameState, Player player)
        {
            List<Room> rooms = new List<Room>();
            // positions sets the count, so types and orientations need at least as many entries as
            // positions.
            for (int i = 0; i < positions.Count; i++)
            {
                rooms.Add(new Room((ElevatorStation) player.Station, types[i], positions[i], orientations[i]));
            }

            player.Station.RoomBuilder.TryBuildRooms(rooms);
        }
    }
}
