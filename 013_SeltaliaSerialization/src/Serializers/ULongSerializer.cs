/*
 * Serializes ulong values, in binary as eight little-endian bytes through BinaryWriter and in XML
 * as a "V" attribute that holds the decimal string from ToString. GetSerializerType returns this
 * type for ulong alone and null otherwise.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    /// <summary>
    /// Serializer to process primitive ulongs.
    /// </summary>
    public class ULongSerializer : BaseSerializer<ulong>
    {
        public static new Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(ulong))
                return typeof(ULongSerializer);
            return null;
        }

        public override void SerializeComplete(ulong obj, BinaryWriter outStream, SerializationContext context)
        {
            outStream.Write(obj);
        }

        public override void Deserialize(ref ulong inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue = inStream.ReadUInt64();
        }

        public override void SerializeCompleteXml(ulong obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("V", obj.ToString()));
        }

        public override void DeserializeXml(ref ulong inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A missing attribute parses the default "0" to 0. Text that is not a number within
            // the ulong range makes ulong.Parse throw.
            inoutValue = ulong.Parse(rootNode.GetAttributeValue("V", "0"));
        }
    }
}
