/*
 * Closes the two-argument delegate over two ints.
 */
using System;

namespace Seltalia.Crazytv.GameSystem.Network
{
    [Serializable]
    public class ClientToServerDelegate_Int32_Int32 : ClientToServerDelegate<int, int>
    {
        public ClientToServerDelegate_Int32_Int32(int objectId) : base(objectId)
        { }

        /// <summary>
        /// Passing only an action sets register to true.
        /// </summary>
        public ClientToServerDelegate_Int32_Int32(Action<int, int> method) : this(method, true)
        {}
        public ClientToServerDelegate_Int32_Int32(Action<int, int> method, bool register) : base(method, register)
        {}
    }
}
