/*
 * Two-argument form of the client-to-server delegate. Handle forwards both values in a
 * ClientToServerDelegateMessage<T1, T2> when running as a client, and calls the stored action with
 * them when running as the server.
 */
using System;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameSystem.Network
{
    [Serializable]
    public abstract class ClientToServerDelegate<T1, T2> : GenericGameObject
    {
        private Action<T1, T2> delegation;
        public Action<T1, T2> Delegation { get { return delegation; } }

        public ClientToServerDelegate(int objectId) : base(objectId)
        { }

        /// <summary>
        /// The register flag is passed on to the GenericGameObject base; the one-argument form has
        /// no such parameter.
        /// </summary>
        public ClientToServerDelegate(Action<T1, T2> method, bool register)
            : base(register)
        {
            this.delegation = method;
        }

        public void Handle(T1 value1, T2 value2)
        {
            if (Game.Instance.IsClient)
            {
                ClientToServerDelegateMessage<T1, T2> message = new ClientToServerDelegateMessage<T1, T2>(this, value1, value2);
                Dispatcher.Dispatch(message);
            }
            else
            {
                if (Delegation != null)
                    Delegation(value1, value2);
            }
        }
    }
}
