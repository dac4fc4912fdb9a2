/*
 * Moves the sending player to another floor on the server. It records the floor level, then places
 * the avatar at a fixed spawn point that depends on whether that floor is the lobby. It then
 * clears the avatar's path and tells that player's client through a NotifyFloorChangedMessage.
 */
using System;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.GameSystem.Types;
using Mogre;
using Player=Seltalia.Crazytv.GameState.Player;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    internal class ChangeFloorMessage : Message
    {
        public const byte ID = 7;
        public byte floorLevel;

        public override byte MessageType
        {
            get { return ChangeFloorMessage.ID; }
        }


        public ChangeFloorMessage()
        {
        }

        public ChangeFloorMessage(byte floorLevel)
        {
            this.floorLevel = floorLevel;
        }

        public override void Handle(Game gameState, Player player)
        {
            player.FloorLevel = floorLevel;
            // The lobby test reads the floor through Game.Instance, not through the gameState
            // parameter.
            if (Game.Instance.Elevator.GetStation(floorLevel).Floor.IsLobby)
            {
                player.Avatar.Location = new PositionAndOrientation(new Vector3(150, 0, -150), Quaternion.IDENTITY);
            }
            else
            {
                player.Avatar.Location = new PositionAndOrientation(new Vector3(-50, 0, 0), Quaternion.IDENTITY);
            }
            // Drops any path the agent held from before the move.
            player.Avatar.Agent.AgentPath = null;


            gameState.ServerToClientMessageDispatcher.Dispatch(new MessageHeader(player.ObjectId,
                                                                                 new NotifyFloorChangedMessage(floorLevel)));
        }
    }
}
