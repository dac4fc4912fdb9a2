/*
 * Serializes values whose static type is object, choosing the real serializer from a runtime type
 * given at construction. UnknownSerializer wraps one proxy. A value type gets
 * UnknownSerializerValueType and a reference type gets UnknownSerializerRefType, and both use
 * whatever Factory<T> picks. UnknownSerializerExactClass always uses
 * GenericClassSerializerRefAware. Every proxy casts the object to T on the way in, calls the typed
 * serializer, and stores the result back into the ref object on the way out.
 */
using System;
using Seltalia.Serialization.Engine;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Mogre;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class UnknownSerializer : BaseSerializer<object>
    {
        private UnknownSerializerProxy serializerProxy;
        /// <summary>
        /// True only when the two-argument constructor kept the Factory's chosen serializer instead
        /// of the exact-class one.
        /// </summary>
        private bool isCustomSerializer;

        public bool IsCustomSerializer
        {
            get { return isCustomSerializer; }
        }

        /// <summary>
        /// The proxy type is built by reflection because innerType is only known at run time. The
        /// value and reference variants differ in how they prepare the target before deserializing.
        /// </summary>
        public UnknownSerializer(Type innerType)
        {
            Type tempType;

            if (innerType.IsValueType) tempType = typeof(UnknownSerializerValueType<>);
            else tempType = typeof(UnknownSerializerRefType<>);

            Type generic = tempType.MakeGenericType(innerType);
            serializerProxy = (UnknownSerializerProxy)generic.GetConstructor(new Type[0]).Invoke(new object[0]);
        }

        /// <summary>
        /// Example: with alwaysExact false and a class for which Factory falls back to
        /// ObjectSerializer, the exact-class proxy is used. For a class that has its own registered
        /// serializer, that serializer's proxy is reused and IsCustomSerializer reports true. A
        /// value type always takes the else branch unless alwaysExact is true, and then
        /// MakeGenericType throws because the exact-class proxy requires a reference type.
        /// </summary>
        public UnknownSerializer(bool alwaysExact, Type exactClassType)
        {
            // Built only to see which serializer the Factory picks for this type.
            UnknownSerializer unknownSerializer = new UnknownSerializer(exactClassType);
            if (alwaysExact || unknownSerializer.serializerProxy.IsObjectSerializer())
            {
                isCustomSerializer = false;

                Type generic = typeof(UnknownSerializerExactClass<>).MakeGenericType(exactClassType);
                serializerProxy = (UnknownSerializerProxy)generic.GetConstructor(new Type[0]).Invoke(new object[0]);
            }
            else
            {
                isCustomSerializer = true;
                serializerProxy = unknownSerializer.serializerProxy;
            }
        }

        public override void SerializeComplete(object obj, BinaryWriter outStream, SerializationContext context)
        {
            serializerProxy.SerializeComplete(obj, outStream, context);
        }

        public override void Deserialize(ref object inoutValue, BinaryReader inStream, SerializationContext context)
        {
            serializerProxy.Deserialize(ref inoutValue, inStream, context);
        }

        public override void SerializeCompleteXml(object obj, XmlEditorNode rootNode, SerializationContext context)
        {
            serializerProxy.SerializeCompleteXml(obj, rootNode, context);
        }

        public override void DeserializeXml(ref object inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            serializerProxy.DeserializeXml(ref inoutValue, rootNode, context);
        }
    }

    /// <summary>
    /// IsObjectSerializer lets the two-argument constructor tell whether the Factory fell back to
    /// ObjectSerializer for a type.
    /// </summary>
    abstract class UnknownSerializerProxy : BaseSerializer<object>
    {
        public abstract bool IsObjectSerializer();
    }

    class UnknownSerializerExactClass<T> : UnknownSerializerProxy
        where T : class
    {
        private ISerializer<T> realSerializer;

        /// <summary>
        /// No Factory lookup is made here; the ref-aware generic class serializer is used for T
        /// even if another serializer is registered.
        /// </summary>
        public UnknownSerializerExactClass()
        {
            realSerializer = new GenericClassSerializerRefAware<T>();
        }

        public override bool IsObjectSerializer()
        {
            return false;
        }

        public override void SerializeComplete(object obj, BinaryWriter outStream, SerializationContext context)
        {
            realSerializer.SerializeComplete((T)obj, outStream, context);
        }

        public override void Deserialize(ref object inoutValue, BinaryReader inStream, SerializationContext context)
        {
            T realInoutValue = (T)inoutValue;
            realSerializer.Deserialize(ref realInoutValue, inStream, context);
            inoutValue = realInoutValue;
        }

        public override void SerializeCompleteXml(object obj, XmlEditorNode rootNode, SerializationContext context)
        {
            realSerializer.SerializeCompleteXml((T)obj, rootNode, context);
        }

        public override void DeserializeXml(ref object inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            T realInoutValue = (T)inoutValue;
            realSerializer.DeserializeXml(ref realInoutValue, rootNode, context);
            inoutValue = realInoutValue;
        }
    }

    class UnknownSerializerRefType<T> : UnknownSerializerProxy
        where T : class
    {
        private ISerializer<T> realSerializer;

        public UnknownSerializerRefType()
        {
            realSerializer = Factory<T>.Get();
        }

        public override bool IsObjectSerializer()
        {
            // Compares the exact runtime type, so a subclass of ObjectSerializer<T> counts as
            // custom.
            return realSerializer.GetType() == typeof(ObjectSerializer<T>);
        }

        public override void SerializeComplete(object obj, BinaryWriter outStream, SerializationContext context)
        {
            realSerializer.SerializeComplete((T)obj, outStream, context);
        }

        public override void Deserialize(ref object inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // A null inoutValue casts to a null T, so the typed serializer receives the same null
            // or existing object the caller held.
            T realInoutValue = (T)inoutValue;
            realSerializer.Deserialize(ref realInoutValue, inStream, context);
            inoutValue = realInoutValue;
        }

        public override void SerializeCompleteXml(object obj, XmlEditorNode rootNode, SerializationContext context)
        {
            realSerializer.SerializeCompleteXml((T)obj, rootNode, context);
        }

        public override void DeserializeXml(ref object inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            T realInoutValue = (T)inoutValue;
            realSerializer.DeserializeXml(ref realInoutValue, rootNode, context);
            inoutValue = realInoutValue;
        }
    }

    class UnknownSerializerValueType<T> : UnknownSerializerProxy
    {
        private ISerializer<T> realSerializer;

        public UnknownSerializerValueType()
        {
            realSerializer = Factory<T>.Get();
        }

        public override bool IsObjectSerializer()
        {
            return false;
        }

        public override void SerializeComplete(object obj, BinaryWriter outStream, SerializationContext context)
        {
            realSerializer.SerializeComplete((T)obj, outStream, context);
        }

        /// <summary>
        /// Always starts from a fresh zeroed T created without a constructor, ignoring what
        /// inoutValue held. DeserializeXml, by contrast, starts from inoutValue when it is
        /// non-null.
        /// </summary>
        public override void Deserialize(ref object inoutValue, BinaryReader inStream, SerializationContext context)
        {
            T realInoutValue = (T)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(T));
            realSerializer.Deserialize(ref realInoutValue, inStream, context);
            inoutValue = realInoutValue;
        }

        public override void SerializeCompleteXml(object obj, XmlEditorNode rootNode, SerializationContext context)
        {
            realSerializer.SerializeCompleteXml((T)obj, rootNode, context);
        }

        public override void DeserializeXml(ref object inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A null inoutValue becomes default(T), with all fields zero, instead of failing on an
            // unboxing cast of null.
            T realInoutValue = default(T);
            if(inoutValue != null) realInoutValue = (T)inoutValue;
            realSerializer.DeserializeXml(ref realInoutValue, rootNode, context);
            inoutValue = realInoutValue;
        }
    }
}
