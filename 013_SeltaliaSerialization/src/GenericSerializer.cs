/*
 * Maps any type to GenericSerializer closed over that type; unlike the per-type lookups, it
 * applies no filter and never returns null.
 */
using System;
using Seltalia.Serialization.Serializers;

namespace Seltalia.Serialization
{
    /// <summary>
    /// Generic serializer class
    /// </summary>
    public static class GenericSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            return typeof(GenericSerializer<>).MakeGenericType(toSerialize);
        }
    }
}
