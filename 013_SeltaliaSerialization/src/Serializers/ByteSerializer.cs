/*
 * Reads and writes a single byte: one raw byte in the binary stream, or a "V" attribute on the
 * node in XML. GetSerializerType claims only byte itself and returns null for any other type.
 */
using System;
using System.IO;
using Seltalia.Util;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class ByteSerializer : BaseSerializer<byte>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize == typeof(byte))
            {
                return typeof(ByteSerializer);
            }
            return null;
        }

        #region Binary

        public override void SerializeComplete(byte obj, BinaryWriter outStream, SerializationContext context)
        {
            // BinaryWriter.Write(byte) emits exactly one byte with no length or null marker, which
            // Deserialize reads back with ReadByte.
            outStream.Write(obj);
        }

        public override void Deserialize(ref byte inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue = inStream.ReadByte();
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(byte obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("V",obj));
        }
        
        public override void DeserializeXml(ref byte inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // The attribute value is cast down to byte; the int literal 0 is passed as the second
            // argument.
            inoutValue = (byte)rootNode.GetAttributeValue("V", 0);
        }
        #endregion
    }
}
