/*
 * Chooses one serializer per type and caches it. Registry holds three lists of lookup delegates,
 * and each delegate maps a type to a serializer type or null. Its static constructor fills the
 * base and special lists, and callers add to the custom list. Factory<T>.Get asks the base list,
 * then the custom list, then the special list, and takes the first match. If that match is an open
 * generic, it closes it over T's generic arguments, builds it with its parameterless constructor
 * and keeps it in a static field for later calls.
 */
using System;
using System.Collections.Generic;
using Seltalia.Serialization.Engine;
using Seltalia.Serialization.Serializers;
using System.Reflection;

namespace Seltalia.Serialization
{
    #region Registry

    public static class Registry
    {
        /// <summary>
        /// Each list is tried in order, so an earlier delegate wins over a later one in the same
        /// list that would also match the type.
        /// </summary>
        internal static List<GetSerializerType> BaseSerializers = new List<GetSerializerType>();
        internal static List<GetSerializerType> CustomSerializers = new List<GetSerializerType>();
        internal static List<GetSerializerType> SpecialSerializers = new List<GetSerializerType>();

        /// <summary>
        /// Custom delegates are asked only after every base delegate returns null, so they cannot
        /// take over a type a base serializer already claims. A type whose serializer
        /// Factory&lt;T&gt; has already cached is not looked up again.
        /// </summary>
        public static void RegisterSerializer(GetSerializerType serializerCreator)
        {
            CustomSerializers.Add(serializerCreator);
        }

        internal static void RegisterBaseSerializer(GetSerializerType serializerCreator)
        {
            BaseSerializers.Add(serializerCreator);
        }

        internal static void RegisterSpecialSerializer(GetSerializerType serializerCreator)
        {
            SpecialSerializers.Add(serializerCreator);
        }

        static Registry()
        {
            // register our base classes. This will be tested first

            RegisterBaseSerializer(new GetSerializerType(EnumSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(IntSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(UIntSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(FloatSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(LongSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(ULongSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(PointSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(PointFSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(ShortSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(ByteSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(SByteSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(CharSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(StringSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(BoolSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(Vector2Serializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(Vector3Serializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(QuaternionSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(RadianSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(DegreeSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(ColourSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(IntRectangleSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(PackedBytes32Serializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(PackedBytes64Serializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(NullableSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(PairSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(DictionarySerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(ListSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(QueueSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(StackSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(TupleSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(SortedListSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(ArraySerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(SelfSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(TypeSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(DelegateSerializer.GetSerializerType));
            RegisterBaseSerializer(new GetSerializerType(MethodInfoSerializer.GetSerializerType));

            // These are fallbacks, reached only when neither the base nor the custom list matches;
            // GenericStructSerializer is asked before ObjectSerializer and GenericSerializer.
            RegisterSpecialSerializer(new GetSerializerType(GenericStructSerializer.GetSerializerType));
            RegisterSpecialSerializer(new GetSerializerType(ObjectSerializer.GetSerializerType));
            RegisterSpecialSerializer(new GetSerializerType(GenericSerializer.GetSerializerType));
        }
    }

    #endregion

    #region Factory

    public static class Factory<T>
    {
        /// <summary>
        /// Cached serializer for T; it is null until the first Get call, and each closed
        /// Factory&lt;T&gt; keeps its own copy.
        /// </summary>
        private static ISerializer<T> serializer;
        /// <summary>
        /// Set by Get before CheckList runs, because CheckList reads it to close open generic
        /// serializer types.
        /// </summary>
        private static Type typeofT;

        /// <summary>
        /// If no delegate in any list matches T, serializerType stays null and the construction
        /// call throws. The chosen type must also have a public parameterless constructor.
        /// </summary>
        public static ISerializer<T> Get()
        {
            if (serializer == null)
            {
                // This is the same type as typeof(T), read back from the closed Factory type.
                typeofT = typeof(Factory<T>).GetGenericArguments()[0];

                // base serializers first, then custom ones, then the special fallbacks
                Type serializerType = CheckList(Registry.BaseSerializers, typeofT);
                if (serializerType == null) serializerType = CheckList(Registry.CustomSerializers, typeofT);
                if (serializerType == null) serializerType = CheckList(Registry.SpecialSerializers, typeofT);

                serializer = (ISerializer<T>)serializerType.GetConstructor(new Type[0]).Invoke(new object[0]);
            }
            return serializer;
        }

        /// <summary>
        /// Returns the cached serializer without starting a lookup, so it is null if Get has not
        /// yet run for this T.
        /// </summary>
        internal static ISerializer<T> GetInternalClassSerializer()
        {
            return serializer;
        }

        /// <summary>
        /// Example: for Pair&lt;int,string&gt;, PairSerializer's delegate returns the open
        /// PairSerializer&lt;,&gt;, which is closed here with int and string to give
        /// PairSerializer&lt;int,string&gt;. A delegate that already returns a closed type, as
        /// SelfSerializer's does, is used as it is.
        /// </summary>
        private static Type CheckList(List<GetSerializerType> serializerList, Type toSerialize)
        {
            foreach (GetSerializerType getType in serializerList)
            {
                Type serializerType = getType(toSerialize);
                if (serializerType != null)
                {
                    if (serializerType.IsGenericTypeDefinition)
                    {
                        serializerType = serializerType.MakeGenericType(typeofT.GetGenericArguments());
                    }
                    return serializerType;
                }
            }
            return null;
        }
    }

    #endregion
}
