/*
 * Reads and writes a float: four bytes in the binary stream through BinaryWriter and BinaryReader,
 * or a "V" attribute on the node in XML. GetSerializerType claims only float itself and returns
 * null for any other type.
 */
using System;
using System.IO;
using Seltalia.Util;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class FloatSerializer : BaseSerializer<float>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize == typeof(float))
            {
                return typeof(FloatSerializer);
            }
            return null;
        }

        #region Binary

        public override void SerializeComplete(float obj, BinaryWriter outStream, SerializationContext context)
        {
            // Write(float) emits the four-byte IEEE 754 single-precision value in little-endian
            // order, which ReadSingle in Deserialize reads back.
            outStream.Write(obj);
        }

        public override void Deserialize(ref float inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue = inStream.ReadSingle();
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(float obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("V",obj));
        }
        
        public override void DeserializeXml(ref float inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // Casting 0 to float makes the second argument float-typed, and the result is assigned
            // to the float with no cast.
            inoutValue = rootNode.GetAttributeValue("V", (float)0);
        }
        #endregion
    }
}
