/*
 * Serializes a System.Drawing.Rectangle as four ints in the order X, Y, Width, Height. In binary
 * each int goes through the registered int serializer, and in XML each becomes an attribute named
 * X, Y, W or H.
 */
using System;
using System.Drawing;
using System.IO;
using Seltalia.Serialization.Engine;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class IntRectangleSerializer : BaseSerializer<Rectangle>
    {
        private const string XML_ATTRIBUTE_X = "X";
        private const string XML_ATTRIBUTE_Y = "Y";
        private const string XML_ATTRIBUTE_WIDTH = "W";
        private const string XML_ATTRIBUTE_HEIGHT = "H";

        /// <summary>
        /// Matches only the exact Rectangle type; any other type returns null so the registry moves
        /// on to its next delegate.
        /// </summary>
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(System.Drawing.Rectangle))
            {
                return typeof(IntRectangleSerializer);
            }
            return null;
        }

        public override void SerializeComplete(Rectangle obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<int>.Get().SerializeComplete(obj.X, outStream, context);
            Factory<int>.Get().SerializeComplete(obj.Y, outStream, context);
            Factory<int>.Get().SerializeComplete(obj.Width, outStream, context);
            Factory<int>.Get().SerializeComplete(obj.Height, outStream, context);
        }

        /// <summary>
        /// Reads must follow the same X, Y, Width, Height order the writer used, because the binary
        /// values carry no names. Swapping two reads would silently swap two fields.
        /// </summary>
        public override void Deserialize(ref Rectangle inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue.X = Factory<int>.Get().Deserialize(inStream, context);
            inoutValue.Y = Factory<int>.Get().Deserialize(inStream, context);
            inoutValue.Width = Factory<int>.Get().Deserialize(inStream, context);
            inoutValue.Height = Factory<int>.Get().Deserialize(inStream, context);
        }

        /// <summary>
        /// When SerializeRefXml returns true, the method stops without writing any attributes.
        /// DeserializeXml stops the same way when DeserializeRefXml returns true, so the two checks
        /// must stay paired.
        /// </summary>
        public override void SerializeCompleteXml(Rectangle obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if (SerializeRefXml(obj, rootNode, context)) return;

            rootNode.AppendAttribute(new XmlEditorAttribute(XML_ATTRIBUTE_X, obj.X));
            rootNode.AppendAttribute(new XmlEditorAttribute(XML_ATTRIBUTE_Y, obj.Y));
            rootNode.AppendAttribute(new XmlEditorAttribute(XML_ATTRIBUTE_WIDTH, obj.Width));
            rootNode.AppendAttribute(new XmlEditorAttribute(XML_ATTRIBUTE_HEIGHT, obj.Height));
        }

        public override void DeserializeXml(ref Rectangle inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            if (DeserializeRefXml(ref inoutValue, rootNode, context)) return;

            // An absent attribute reads as 0, so a node holding only X and Y yields a rectangle
            // with width and height 0.
            inoutValue.X = rootNode.GetAttributeValue(XML_ATTRIBUTE_X, 0);
            inoutValue.Y = rootNode.GetAttributeValue(XML_ATTRIBUTE_Y, 0);
            inoutValue.Width = rootNode.GetAttributeValue(XML_ATTRIBUTE_WIDTH, 0);
            inoutValue.Height = rootNode.GetAttributeValue(XML_ATTRIBUTE_HEIGHT, 0);
        }
    }
}
