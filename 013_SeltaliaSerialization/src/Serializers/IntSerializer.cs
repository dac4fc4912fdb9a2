/*
 * Serializes int values, in binary as the four little-endian bytes that BinaryWriter writes and in
 * XML as a "V" attribute. GetSerializerType returns this type for int and null for any other type.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    /// <summary>
    /// Serializer to process primitve ints.
    /// </summary>
    public class IntSerializer : BaseSerializer<int>
    {
        public static new Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(int))
                return typeof(IntSerializer);
            return null;
        }

        public override void SerializeComplete(int obj, BinaryWriter outStream, SerializationContext context)
        {
            outStream.Write((int)obj);
        }

        public override void Deserialize(ref int inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // ReadInt32 takes exactly the four bytes that Write(int) produced, which keeps the
            // stream aligned for the value that follows.
            inoutValue = inStream.ReadInt32();
        }

        public override void SerializeCompleteXml(int obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("V", obj));
        }

        public override void DeserializeXml(ref int inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A missing "V" attribute yields the default 0, which cannot be told apart from a
            // stored 0.
            inoutValue = rootNode.GetAttributeValue("V", (int)0);
        }
    }
}
