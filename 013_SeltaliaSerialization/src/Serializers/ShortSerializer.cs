/*
 * Reads and writes a 16-bit signed integer: two bytes in the binary stream, or a "V" attribute on
 * the node in XML. GetSerializerType claims only Int16 itself and returns null for any other type.
 */
using System;
using System.IO;
using Seltalia.Util;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class ShortSerializer : BaseSerializer<Int16>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize == typeof(Int16))
            {
                return typeof(ShortSerializer);
            }
            return null;
        }

        #region Binary

        public override void SerializeComplete(Int16 obj, BinaryWriter outStream, SerializationContext context)
        {
            // Write(Int16) emits two bytes, low byte first, so 258 becomes 0x02 0x01; ReadInt16
            // reassembles them in the same order.
            outStream.Write(obj);
        }

        public override void Deserialize(ref Int16 inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue = inStream.ReadInt16();
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(Int16 obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("V",obj));
        }
        
        public override void DeserializeXml(ref Int16 inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // The attribute value is cast down to Int16; the int literal 0 is passed as the second
            // argument.
            inoutValue = (Int16)rootNode.GetAttributeValue("V", 0);
        }
        #endregion
    }
}
