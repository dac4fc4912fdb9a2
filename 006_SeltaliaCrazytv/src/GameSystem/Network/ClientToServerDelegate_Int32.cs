/*
 * Closes the one-argument delegate over Int32 and passes both constructors straight through to the
 * generic base.
 */
using System;

namespace Seltalia.Crazytv.GameSystem.Network
{
    [Serializable]
    public class ClientToServerDelegate_Int32 : ClientToServerDelegate<Int32>
    {
        public ClientToServerDelegate_Int32(int objectId) : base(objectId)
        {
        }

        public ClientToServerDelegate_Int32(Action<Int32> method) : base(method)
        {
        }
    }
}
