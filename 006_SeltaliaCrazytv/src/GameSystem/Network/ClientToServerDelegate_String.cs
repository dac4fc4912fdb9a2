/*
 * Closes the one-argument delegate over String and passes both constructors straight through to
 * the generic base.
 */
using System;

namespace Seltalia.Crazytv.GameSystem.Network
{
    [Serializable]
    public class ClientToServerDelegate_String : ClientToServerDelegate<String>
    {
        public ClientToServerDelegate_String(int objectId) : base(objectId)
        {
        }

        public ClientToServerDelegate_String(Action<String> method) : base(method)
        {
        }
    }
}
