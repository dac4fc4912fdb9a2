/*
 * Serializes uint values, in binary as four little-endian bytes through BinaryWriter and in XML as
 * a "V" attribute. GetSerializerType accepts uint only and returns null for any other type.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class UIntSerializer : BaseSerializer<uint>
    {
        public static new Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(uint))
                return typeof(UIntSerializer);

            return null;
        }

        public override void SerializeComplete(uint obj, BinaryWriter outStream, SerializationContext context)
        {
            outStream.Write((uint)obj);
        }

        public override void Deserialize(ref uint inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // ReadUInt32 reads back the same four bytes that Write(uint) wrote, so values above
            // int.MaxValue come back unchanged.
            inoutValue = inStream.ReadUInt32();
        }

        public override void SerializeCompleteXml(uint obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("V", obj));
        }

        public override void DeserializeXml(ref uint inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // When "V" is absent the result is 0.
            inoutValue = rootNode.GetAttributeValue("V", (uint)0);
        }
    }
}
