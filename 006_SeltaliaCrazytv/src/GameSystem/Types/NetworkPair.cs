/*
 * A two-value container whose values live in NetworkVar fields.
 */
using Seltalia.Crazytv.GameSystem.Network;
using System;

namespace Seltalia.Crazytv.GameSystem.Types
{
    /// <summary>
    /// Type to use to store a network pair.
    /// </summary>
    [Serializable]
    public class NetworkPair<T, U> : NetworkedClass
    {
        protected readonly NetworkVar<T> myfirst;
        protected readonly NetworkVar<U> mysecond;

        public NetworkPair() { }

        public NetworkPair(T one, U two)
        {
            myfirst.Set(one);
            mysecond.Set(two);
        }
        /// <summary>
        /// Reading converts the NetworkVar to T. Writing calls Set on the existing readonly field
        /// instead of replacing it.
        /// </summary>
        public T first
        {
            get { return myfirst; }
            set { this.myfirst.Set(value); }
        }

        public U second
        {
            get { return mysecond; }
            set { this.mysecond.Set(value); }
        }
    }
}
