/*
 * Carries no data; handling it tells the server to resume its clients.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    internal class ResumeDisconnectedGameMessage : Message
    {
        public const byte ID = 22;

        public override byte MessageType
        {
            get { return ResumeDisconnectedGameMessage.ID; }
        }

        //Serialize and Deserialize not necessary

        public ResumeDisconnectedGameMessage()
        {
        }

        public override void Handle(Game gameState, Player player)
        {
            // This acts on the server as a whole; the sending player is not consulted.
            ClientMain.App.Server.ResumeClients();
        }
    }
}
