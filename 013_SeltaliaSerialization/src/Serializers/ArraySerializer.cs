/*
 * Maps a single-dimensional array type to the generic ArraySerializer closed over its element
 * type; int[] gives ArraySerializer<int>, while int[,] gives null.
 */
using System;
using Seltalia.Util;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class ArraySerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize.IsArray && toSerialize.GetArrayRank() == 1)
            {
                return typeof(ArraySerializer<>).MakeGenericType(toSerialize.GetElementType());
            }
            return null;
        }
    }
}
