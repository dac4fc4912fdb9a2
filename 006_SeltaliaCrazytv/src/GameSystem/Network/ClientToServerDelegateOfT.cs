/*
 * One-argument form of the client-to-server delegate. When running as a client, Handle(value)
 * sends a ClientToServerDelegateMessage<T> holding this object and the value. When running as the
 * server, Handle invokes the stored Action<T> with the value, or does nothing if no action is set.
 */
using System;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameSystem.Network
{
    [Serializable]
    public abstract class ClientToServerDelegate<T> : GenericGameObject
    {
        private Action<T> delegation;
        public Action<T> Delegation { get { return delegation; } }

        public ClientToServerDelegate(int objectId) : base(objectId)
        {}

        public ClientToServerDelegate(Action<T> method)
        {
            this.delegation = method;
        }

        public void Handle(T value)
        {
            if (Game.Instance.IsClient)
            {
                ClientToServerDelegateMessage<T> message = new ClientToServerDelegateMessage<T>(this, value);
                Dispatcher.Dispatch(message);
            }
            else
            {
                if (Delegation != null)
                    Delegation(value);
            }
        }
    }
}
