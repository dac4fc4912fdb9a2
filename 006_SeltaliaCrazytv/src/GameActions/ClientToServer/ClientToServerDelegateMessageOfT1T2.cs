/*
 * Two-value variant of the delegate message. The constructor stores the delegate's object id with
 * value1 and value2. On the server, Handle looks up the ClientToServerDelegate<T1, T2> by that id
 * and calls it with both values in the same order.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class ClientToServerDelegateMessage<T1, T2> : Message
    {
        public const byte ID = 0;
        protected int delegationId;
        protected T1 value1;
        protected T2 value2;

        public override byte MessageType
        {
            get { return ClientToServerDelegateMessage<T1, T2>.ID; }
        }

        public ClientToServerDelegateMessage(ClientToServerDelegate<T1, T2> delegation, T1 value1, T2 value2)
        {
            delegationId = delegation.ObjectId;
            this.value1 = value1;
            this.value2 = value2;
        }

        public override void Handle(Game gameState, Player player)
        {
            // The lookup must match both type arguments exactly; a delegate closed over other
            // types fails the as cast.
            ClientToServerDelegate<T1, T2> delegation = gameState.GetObject(delegationId) as
                                                        ClientToServerDelegate<T1, T2>;
            delegation.Handle(value1, value2);
        }
    }
}
