/*
 * Reads and writes a single signed byte: one raw byte in the binary stream, or a "V" attribute on
 * the node in XML. GetSerializerType claims only sbyte itself and returns null for any other type.
 */
using System;
using System.IO;
using Seltalia.Util;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class SByteSerializer : BaseSerializer<sbyte>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize == typeof(sbyte))
            {
                return typeof(SByteSerializer);
            }
            return null;
        }

        #region Binary

        public override void SerializeComplete(sbyte obj, BinaryWriter outStream, SerializationContext context)
        {
            // Write(sbyte) emits one byte in two's complement, so -1 is stored as 0xFF and
            // ReadSByte turns it back into -1.
            outStream.Write(obj);
        }

        public override void Deserialize(ref sbyte inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue = inStream.ReadSByte();
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(sbyte obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("V",obj));
        }
        
        public override void DeserializeXml(ref sbyte inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // The attribute value is cast down to sbyte; the int literal 0 is passed as the second
            // argument.
            inoutValue = (sbyte)rootNode.GetAttributeValue("V", 0);
        }
        #endregion
    }
}
