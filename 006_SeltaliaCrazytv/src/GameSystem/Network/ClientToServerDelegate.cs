/*
 * Wraps a parameterless action as a networked game object so one call site works on both sides. On
 * a client, Handle dispatches a ClientToServerDelegateMessage carrying this object; on the server,
 * Handle runs the stored action directly.
 */
using System;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameSystem.Network
{
    [Serializable]
    public class ClientToServerDelegate : GameObject
    {
        private Action delegation;
        public Action Delegation { get { return delegation; } }

        public ClientToServerDelegate(int objectId)
            : base(objectId)
        {
        }

        public ClientToServerDelegate(Action method)
        {
            this.delegation = method;
        }

        public void Handle()
        {
            if (Game.Instance.IsClient)
            {
                ClientToServerDelegateMessage message = new ClientToServerDelegateMessage(this);
                Dispatcher.Dispatch(message);
            }
            else
            {
                // An instance built through the object-id constructor has no action set here, so
                // on the server Handle does nothing.
                if (Delegation != null)
                    Delegation();
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
        }
    }
}
