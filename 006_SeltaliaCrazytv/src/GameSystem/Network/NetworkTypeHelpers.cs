/*
 * Reflection helpers for the networking layer. CreateObject builds an instance of the type
 * registered for a numeric type id. GetNetworkedMembers picks out the instance fields whose type
 * implements an interface named INetworkVarSys. The two GetNetworkAttribute overloads read
 * NetworkAttribute, each with its own fallback. IsNonGameObjectNetworkedObject classifies types
 * against two base types that the static constructor caches once, and NetworkDictionary uses that
 * result in its own static setup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameSystem.Network
{
    public static class NetworkTypeHelpers
    {
        private static Type gameObject;
        private static Type networkedClass;

        static NetworkTypeHelpers()
        {
            gameObject = typeof(GameObject);
            networkedClass = typeof(NetworkedClass);
        }

        /// <summary>
        /// Only a public constructor taking exactly one int qualifies. The first such match is
        /// invoked with objectId, and null is returned when the type has none.
        /// </summary>
        public static object CreateObject(short typeIdentfier, int objectId)
        {
            Type type = NetworkTypeIdentification.GetTypeOfId(typeIdentfier);
            ConstructorInfo[] infos = type.GetConstructors();
            foreach (ConstructorInfo info in infos)
            {
                if (info.GetParameters().Length == 1 && info.GetParameters()[0].ParameterType == typeof(int))
                {
                    return info.Invoke(new object[] { objectId });
                }
            }
            return null;
        }

        public static void DEBUG_SearchForPrivateNetworkFields(Type type)
        {
            while (type != null)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.FieldType.GetInterface("INetworkVarSys");
                }
                type = type.BaseType;
            }
        }

        public static List<FieldInfo> GetNetworkedMembers(Type type)
        {
            List<FieldInfo> list = new List<FieldInfo>();

            // The interface is matched by name through GetInterface, and the field's declared type
            // is tested, not the runtime value. With these flags GetFields returns the public and
            // non-public instance fields visible on type, but private fields declared on base
            // classes are not part of the result.
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy))
            {
                var intface = f.FieldType.GetInterface("INetworkVarSys");
                if (intface != null)
                {
                    list.Add(f);
                }
            }
            return list;
        }

        public static NetworkAttribute GetNetworkAttribute(FieldInfo field)
        {
            // Inherited attributes count. When several are found only the first is used, and a
            // field without one gets NetworkAttribute.StaticNetworked().
            object[] attribs = field.GetCustomAttributes(typeof(NetworkAttribute), true);
            if (attribs.Length > 0)
            {
                return attribs[0] as NetworkAttribute;
            }
            return NetworkAttribute.StaticNetworked();
        }

        public static NetworkAttribute GetNetworkAttribute(Type type)
        {
            object[] attribs = type.GetCustomAttributes(typeof(NetworkAttribute), true);
            if (attribs.Length > 0)
            {
                return attribs[0] as NetworkAttribute;
            }

            // A type with no NetworkAttribute gets a default-constructed one, unlike a field,
            // which falls back to StaticNetworked.
            return new NetworkAttribute();
        }

        public static bool IsNonGameObjectNetworkedObject(Type type)
        {
            // IsSubclassOf is strict, so NetworkedClass itself yields false. NetworkPair<int,int>,
            // which derives from NetworkedClass, yields true as long as GameObject is not among
            // its bases.
            return !type.IsSubclassOf(gameObject) && type.IsSubclassOf(networkedClass);
        }
    }
}
