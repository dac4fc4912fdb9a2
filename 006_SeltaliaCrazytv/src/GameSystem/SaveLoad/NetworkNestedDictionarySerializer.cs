/*
 * Returns the open generic NetworkNestedDictionarySerializer<,,> for any closed
 * NetworkNestedDictionary<,,>, and null for every other type.
 */
using System;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public static class NetworkNestedDictionarySerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(NetworkNestedDictionary<,,>))
            {
                return typeof(NetworkNestedDictionarySerializer<,,>);
            }

            return null;
        }
    }
}
