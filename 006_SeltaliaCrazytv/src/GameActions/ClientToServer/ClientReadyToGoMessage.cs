/*
 * Tells the server that the client with the carried id is ready, by passing the id to the server's
 * ClientIsReady.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    internal class ClientReadyToGoMessage : Message
    {
        public const byte ID = 11;
        private ulong clientId;

        public override byte MessageType
        {
            get { return ClientReadyToGoMessage.ID; }
        }

        public ClientReadyToGoMessage()
        {
        }

        public ClientReadyToGoMessage(ulong clientId)
        {
            this.clientId = clientId;
        }

        public override void Handle(Game gameState, Player player)
        {
            // Any exception from the server call is logged and swallowed, so it does not escape
            // Handle.
            try
            {
                ClientMain.App.Server.ClientIsReady(clientId);
            }
            catch (Exception e)
            {
                Logging.Error(e);
            }
        }
    }
}
