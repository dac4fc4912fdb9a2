/*
 * Handles types that write and read their own binary form through ISelfSerializing of themselves.
 * Binary calls go straight to the object's Serialize and Deserialize, while XML stores that same
 * binary form as a base64 string in the V attribute.
 */
using System;
using Seltalia.Serialization.Engine;
using System.IO;
using System.Runtime.Serialization;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class SelfSerializer
    {
        /// <summary>
        /// The interface is found by its generic name and then compared with ISelfSerializing
        /// closed over the type itself. A class implementing ISelfSerializing of some other type
        /// therefore returns null. The returned type is already closed, so Factory uses it
        /// unchanged.
        /// </summary>
        public static Type GetSerializerType(Type toSerialize)
        {
            Type selfSerializingInterface = toSerialize.GetInterface(typeof(ISelfSerializing<>).GetGenericTypeDefinition().Name);
            if (selfSerializingInterface == typeof(ISelfSerializing<>).MakeGenericType(toSerialize))
            {
                return typeof(SelfSerializer<>).MakeGenericType(toSerialize);
            }
            return null;
        }
    }

    public class SelfSerializer<T> : BaseSerializer<T>
        where T : ISelfSerializing<T>
    {
        public override void SerializeComplete(T obj, BinaryWriter outStream, SerializationContext context)
        {
            obj.Serialize(outStream);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // For a null target an instance is created without running any constructor, so the
            // object's Deserialize must set up every field it relies on.
            if (inoutValue == null)
            {
                inoutValue = (T)FormatterServices.GetUninitializedObject(thisType);
            }
            inoutValue.Deserialize(inStream);
        }

        public override void SerializeCompleteXml(T obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // The xml form keeps the object's own binary data as base64 in the "V" attribute.
            MemoryStream memoryStream = new MemoryStream();
            obj.Serialize(new BinaryWriter(memoryStream));
            rootNode.AppendAttribute(new XmlEditorAttribute("V", System.Convert.ToBase64String(memoryStream.ToArray())));
        }

        public override void DeserializeXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            byte[] data = System.Convert.FromBase64String(rootNode.GetAttributeValue("V", ""));
            Deserialize(ref inoutValue, new BinaryReader(new MemoryStream(data)), context);
        }
    }
}
