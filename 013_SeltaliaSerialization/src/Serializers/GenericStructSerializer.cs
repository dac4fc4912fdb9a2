/*
 * Picks a serializer type for structs: any value type that is not primitive gets
 * GenericStructSerializer closed over that type, and every other type gets null.
 */
using System;
using Seltalia.Serialization.Engine;
using Seltalia.Serialization;
using System.Runtime.CompilerServices;
using Seltalia.Util.Xml;
using Seltalia.Util;

namespace Seltalia.Serialization.Serializers
{
    /// <summary>
    /// Provides serialization for struct objects.
    /// </summary>
    public static class GenericStructSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsValueType && !toSerialize.IsPrimitive)
                return typeof(GenericStructSerializer<>).MakeGenericType(toSerialize);
            return null;
        }
    }
}
