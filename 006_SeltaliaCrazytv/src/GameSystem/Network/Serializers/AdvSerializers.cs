/*
 * Lets code that only holds an object and a Type use the typed serializers. UnknownSerializer
 * picks a generic wrapper based on whether the type is a value or reference type, creates it
 * through reflection and forwards both calls to it. Each wrapper casts between object and T and
 * delegates to the serializer that Factory<T>.Get() returns.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Types;
using Mogre;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    //can be serialized if it is the exact same type
    //which means that the unknown serializer uses a toug generic containment hierarchy
    public class UnknownSerializer : BaseSerializer<object>
    {
        private BaseSerializer<object> realSerializer;

        /// <summary>
        /// For example, a type of int yields UnknownSerializerValueType&lt;int&gt; and a string
        /// yields UnknownSerializerRefType&lt;string&gt;; the wrapper is built through its
        /// parameterless constructor and cast to BaseSerializer&lt;object&gt;.
        /// </summary>
        public UnknownSerializer(Type innerType)
        {
            Type genericType;
            if (innerType.IsValueType)
            {
                genericType = typeof (UnknownSerializerValueType<>);
            }
            else
            {
                genericType = typeof (UnknownSerializerRefType<>);
            }
            genericType = genericType.MakeGenericType(innerType);
            realSerializer = (BaseSerializer<object>)genericType.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
        }

        public override void SerializeComplete(object obj, BinaryWriter outStream)
        {
            realSerializer.SerializeComplete(obj, outStream);
        }

        public override void Deserialize(ref object inoutValue, BinaryReader inStream)
        {
            realSerializer.Deserialize(ref inoutValue, inStream);
        }
    }

    public class UnknownSerializerRefType<T>
        : BaseSerializer<object>
        where T : class
    {
        /// <summary>
        /// Static per closed generic type, so Factory&lt;T&gt;.Get() is resolved once per T in the
        /// static constructor and shared by all instances.
        /// </summary>
        private static ISerializer<T> realSerializer;

        static UnknownSerializerRefType()
        {
            realSerializer = Factory<T>.Get();
        }

        public override void SerializeComplete(object obj, BinaryWriter outStream)
        {
            realSerializer.SerializeComplete((T) obj, outStream);
        }

        public override void Deserialize(ref object inoutValue, BinaryReader inStream)
        {
            // The incoming object is cast to T and passed by reference so the typed serializer can
            // fill it or replace it; the result is written back into inoutValue.
            T hlp = (T)inoutValue;
            //note passing by ref ist to avoid additional dynamic_cast in deserialize
            realSerializer.Deserialize(ref hlp, inStream);
            inoutValue = hlp;
        }
    }


    public class UnknownSerializerValueType<T>
        : BaseSerializer<object>
        where T : struct
    {
        private static ISerializer<T> realSerializer;

        static UnknownSerializerValueType()
        {
            realSerializer = Factory<T>.Get();
        }

        public override void SerializeComplete(object obj, BinaryWriter outStream)
        {
            realSerializer.SerializeComplete((T)obj, outStream);
        }

        public override void Deserialize(ref object inoutValue, BinaryReader inStream)
        {
            // The incoming value is ignored; deserialization starts from default(T), and the
            // result is boxed back into inoutValue.
            T hlp = new T();
            //note passing by ref ist to avoid additional dynamic_cast in deserialize
            realSerializer.Deserialize(ref hlp, inStream);
            inoutValue = hlp;
        }
    }
}
