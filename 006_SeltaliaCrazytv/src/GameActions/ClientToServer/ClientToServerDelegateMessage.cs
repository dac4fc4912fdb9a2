/*
 * Triggers a registered ClientToServerDelegate on the server by object id. The constructor takes
 * the delegate's id, and Handle finds the server's instance and calls its parameterless Handle.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class ClientToServerDelegateMessage : Message
    {
        public const byte ID = 12;
        protected int delegationId;

        public override byte MessageType
        {
            get { return ClientToServerDelegateMessage.ID; }
        }

        public ClientToServerDelegateMessage()
        {
        }

        public ClientToServerDelegateMessage(ClientToServerDelegate delegation)
        {
            delegationId = delegation.ObjectId;
        }

        public override void Handle(Game gameState, Player player)
        {
            // The as cast gives null if the id does not name a ClientToServerDelegate.
            ClientToServerDelegate delegation = gameState.GetObject(delegationId) as ClientToServerDelegate;
            delegation.Handle();
        }
    }
}
