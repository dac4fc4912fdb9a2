/*
 * Serializes long values, in binary as eight little-endian bytes through BinaryWriter and in XML
 * as a "V" attribute. GetSerializerType matches long only and returns null otherwise.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    /// <summary>
    /// Serializer to process primitve longs.
    /// </summary>
    public class LongSerializer : BaseSerializer<long>
    {
        public static new Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(long))
                return typeof(LongSerializer);
            return null;
        }

        public override void SerializeComplete(long obj, BinaryWriter outStream, SerializationContext context)
        {
            outStream.Write((long)obj);
        }

        public override void Deserialize(ref long inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // ReadInt64 consumes exactly the eight bytes that Write(long) produced, so the next
            // value in the stream starts at the right place.
            inoutValue = inStream.ReadInt64();
        }

        public override void SerializeCompleteXml(long obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("V", obj));
        }

        public override void DeserializeXml(ref long inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // When the attribute is missing the value reads as 0, the same as a stored 0.
            inoutValue = rootNode.GetAttributeValue("V", (long)0);
        }        
    }
}
