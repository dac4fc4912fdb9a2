/*
 * Writes and reads a single char, using BinaryWriter's char encoding in binary streams and a
 * one-character V attribute in XML.
 */
using System;
using Seltalia.Serialization.Engine;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class CharSerializer : BaseSerializer<char>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(char))
            {
                return typeof(CharSerializer);
            }
            return null;
        }

        public override void SerializeComplete(char obj, BinaryWriter outStream, SerializationContext context)
        {
            outStream.Write(obj);
        }

        public override void Deserialize(ref char inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue = inStream.ReadChar();
        }

        public override void SerializeCompleteXml(char obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("V", Char.ToString(obj)));
        }

        /// <summary>
        /// A missing V attribute falls back to a string holding only the '\0' character, which
        /// parses to that char. Char.Parse throws if the attribute holds more or fewer than one
        /// character.
        /// </summary>
        public override void DeserializeXml(ref char inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            inoutValue = Char.Parse(rootNode.GetAttributeValue("V", "\0"));
        }
    }
}
