/*
 * Marks fields, classes and structs for network synchronization. It also provides two shared
 * instances for code that needs a default when no attribute is present: one with isNetworked
 * false, and one with the default values.
 */
#region Using Statements
using System;
#endregion

namespace Seltalia.Crazytv.GameSystem.Network
{
    /// <summary>
    /// Attribute defining collections synchronized across clients.
    /// </summary>
    [Serializable, AttributeUsage(AttributeTargets.Field |
        AttributeTargets.Class |
        AttributeTargets.Struct, AllowMultiple = false)]
    public class NetworkAttribute : System.Attribute
    {
        public Boolean isNetworked = true;
        public Boolean listMonitor = false;    // Observe vector like objects and synchronize with clients

        public static NetworkAttribute StaticNonNetworked()
        {
            return nonNetworkedAttribute;
        }
        public static NetworkAttribute StaticNetworked()
        {
            return networkedAttribute;
        }
        /// <summary>
        /// Shared and mutable, so a field changed on either returned instance is seen by every
        /// later caller.
        /// </summary>
        static NetworkAttribute nonNetworkedAttribute;
        static NetworkAttribute networkedAttribute;
        static NetworkAttribute()
        {
            nonNetworkedAttribute = new NetworkAttribute();
            nonNetworkedAttribute.isNetworked = false;
            networkedAttribute = new NetworkAttribute();
        }
    }
}
