/*
 * Serializes reference types and interfaces whose runtime type may differ from the declared T.
 * When an object's actual type equals thisType, a shared GenericClassSerializerRefAware<T> handles
 * it. Otherwise the actual Type is written first and an UnknownSerializer built for that type
 * handles the contents. Both formats run the base reference check first, call the
 * ISerializationEvents hooks around writing, and call OnPreDeserialization and
 * OnPostDeserialization around reading. The post hooks sit in finally blocks, so they run even
 * when the body throws.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class ObjectSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            // Classes and interfaces go to ObjectSerializer<T>; any other type falls through to
            // null, since T is constrained to class.
            if(toSerialize.IsClass || toSerialize.IsInterface)
            {
                return typeof(ObjectSerializer<>).MakeGenericType(new Type[]{toSerialize});
            }
            return null;
        }
    }

    public class ObjectSerializer<T> : BaseSerializer<T> where T : class
    {
        /// <summary>
        /// There is one instance per closed T, built in the static constructor and shared by every
        /// ObjectSerializer&lt;T&gt;. It is used only when the runtime type equals thisType.
        /// </summary>
        private static GenericClassSerializerRefAware<T> directSerializer;

        static ObjectSerializer()
        {
            directSerializer = new GenericClassSerializerRefAware<T>();
        }
        #region Binary

        public override void SerializeComplete(T obj, BinaryWriter outStream, SerializationContext context)
        {
            if(SerializeRef(obj, outStream, context))
                return;

            Type actualType = obj.GetType();
            // A type opts into the pre- and post-serialization callbacks by implementing
            // ISerializationEvents; other objects skip them.
            ISerializationEvents serEvents = obj as ISerializationEvents;
            if(serEvents!=null)
                serEvents.OnPreSerialization(context);
            try
            {
                // Like the OS_T node of the xml form: a flag, then the actual type when it differs.
                outStream.Write(actualType != thisType);
                if(actualType == thisType)
                    directSerializer.SerializeComplete(obj, outStream, context);
                else
                {
                    // For a subtype, the Type goes into the stream before the contents, so the
                    // reader learns which type to read before reaching them. When the types match,
                    // the flag alone costs one byte.
                    Factory<Type>.Get().SerializeComplete(actualType, outStream, context);
                    new UnknownSerializer(false, actualType).SerializeComplete(obj, outStream, context);
                }
            }
            finally
            {
                if(serEvents!=null)
                    serEvents.OnPostSerialization(context);
            }
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream, SerializationContext context)
        {
            uint refid;
            if(DeserializeRef(ref inoutValue, inStream, out refid, context))
                return;

            // When the flag is false no Type follows and thisType is assumed, mirroring the
            // writer.
            Type actualType = inStream.ReadBoolean() ? Factory<Type>.Get().Deserialize(inStream, context) : thisType;
            UnknownSerializer unknownSerializer = actualType == thisType ? null : new UnknownSerializer(false, actualType);
            // A type with its own serializer creates its instance itself; it is registered once read.
            if(unknownSerializer == null || !unknownSerializer.IsCustomSerializer)
                RegisterInstance(ref inoutValue, actualType, refid, context);

            // Registration has already run above for types without their own serializer, so the
            // refid is known to the context while the contents are read.
            OnPreDeserialization(ref inoutValue, actualType, context);
            try
            {
                if(unknownSerializer == null)
                    directSerializer.Deserialize(ref inoutValue, inStream, context);
                else
                {
                    // UnknownSerializer works on object, so the value passes through a local
                    // object and is cast back to T afterwards.
                    object obj = inoutValue;
                    unknownSerializer.Deserialize(ref obj, inStream, context);
                    inoutValue = (T)obj;
                    if(unknownSerializer.IsCustomSerializer)
                        RegisterInstance(ref inoutValue, actualType, refid, context);
                }
            }
            finally
            {
                OnPostDeserialization(ref inoutValue, actualType, context);
            }
        }
        #endregion

        #region XML
        private const string XML_NODE_ACTUALTYPE = "OS_T";
        
        public override void SerializeCompleteXml(T obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if(SerializeRefXml(obj, rootNode, context))
                return;

            Type actualType = obj.GetType();    

            ISerializationEvents serEvents = null;
            // The XML path finds the interface by its simple name and then casts, while the binary
            // path uses an as cast.
            if(actualType.GetInterface("ISerializationEvents")!=null)
            {
                serEvents = (ISerializationEvents)obj;
            }

            if(serEvents!=null)
                serEvents.OnPreSerialization(context);
            
            try
            {
                if(actualType == thisType)
                {
                    // The return inside try still runs the finally block, so OnPostSerialization
                    // also fires on this path.
                    directSerializer.SerializeCompleteXml(obj, rootNode, context);
                    return;
                }
                else
                {
                    // An OS_T child holds the runtime type, and the contents are written beside it
                    // on the same rootNode.
                    Factory<Type>.Get().SerializeCompleteXml(actualType, rootNode.AppendChildNode(new XmlEditorNode(XML_NODE_ACTUALTYPE)), context);
                    UnknownSerializer unknownSerializer = new UnknownSerializer(false, actualType);
                    unknownSerializer.SerializeCompleteXml(obj, rootNode, context);
                }
            }
            finally
            {
                 if(serEvents!=null)
                    serEvents.OnPostSerialization(context);
            }
        }
        
        public override void DeserializeXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            Type actualType = thisType;
            // The OS_T child is read before the reference check, so the actual type is known when
            // it is passed to DeserializeRefXml.
            XmlEditorNode xmlEditorNode = rootNode.GetFirstChildNamed(XML_NODE_ACTUALTYPE);
            if(xmlEditorNode != null)
            {
                actualType = Factory<Type>.Get().DeserializeXml(xmlEditorNode, context);
            }

            if(DeserializeRefXml(ref inoutValue, rootNode, actualType, context))
                return;

            OnPreDeserialization(ref inoutValue, actualType, context);

            try
            {
                if(actualType == thisType)
                {
                    directSerializer.DeserializeXml(ref inoutValue, rootNode, context);
                    return;
                }
                else
                {
                    object obj = inoutValue;
                    UnknownSerializer unknownSerializer = new UnknownSerializer(false, actualType);
                    unknownSerializer.DeserializeXml(ref obj, rootNode, context);
                }
            }
            finally
            {
                OnPostDeserialization(ref inoutValue, actualType, context);
            }
        }
        #endregion
    }
}
