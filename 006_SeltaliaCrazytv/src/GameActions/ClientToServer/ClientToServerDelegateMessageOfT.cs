/*
 * Generic variant that carries one value of type T along with the delegate id. On the server,
 * Handle resolves the ClientToServerDelegate<T> and invokes it with that value.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class ClientToServerDelegateMessage<T> : Message
    {
        /// <summary>
        /// Every closed T shares this ID, since a const in a generic type has one value for all
        /// type arguments.
        /// </summary>
        public const byte ID = 0;
        protected int delegationId;
        protected T value;

        public override byte MessageType
        {
            get { return ClientToServerDelegateMessage<T>.ID; }
        }

        public ClientToServerDelegateMessage(ClientToServerDelegate<T> delegation, T value)
        {
            delegationId = delegation.ObjectId;
            this.value = value;
        }

        public override void Handle(Game gameState, Player player)
        {
            ClientToServerDelegate<T> delegation = gameState.GetObject(delegationId) as ClientToServerDelegate<T>;
            delegation.Handle(value);
        }
    }
}
