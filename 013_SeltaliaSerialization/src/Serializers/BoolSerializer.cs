/*
 * Serializes bool values: in binary as the one-byte value BinaryWriter writes, and in XML as a "V"
 * attribute of "1" or "0". GetSerializerType returns this type for bool and null for any other
 * type.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    /// <summary>
    /// Serializer to process primitive bools.
    /// </summary>
    public class BoolSerializer : BaseSerializer<bool>
    {
        public static new Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(bool))
                return typeof(BoolSerializer);
            return null;
        }

        public override void SerializeComplete(bool obj, BinaryWriter outStream, SerializationContext context)
        {
            outStream.Write(obj);
        }

        public override void Deserialize(ref bool inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue = inStream.ReadBoolean();
        }

        public override void SerializeCompleteXml(bool obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("V", obj ? "1" : "0"));
        }

        public override void DeserializeXml(ref bool inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // Any text other than "0" reads as true, and a missing attribute falls back to "0", so
            // it reads as false.
            inoutValue = rootNode.GetAttributeValue("V", "0") != "0";
        }
    }
}
