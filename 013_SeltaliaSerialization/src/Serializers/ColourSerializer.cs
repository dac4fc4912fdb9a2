/*
 * Converts Mogre ColourValue values for the binary stream and the XML tree. The binary form packs
 * the colour into one uint through GetAsARGB and the uint serializer, while the XML form keeps the
 * four float channels as attributes. Neither form writes a ref id, so each colour is stored in
 * full wherever it appears.
 */
using System;
using Mogre;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class ColourSerializer : BaseSerializer<ColourValue>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(ColourValue))
                return typeof(ColourSerializer);
            return null;
        }

        public override void SerializeComplete(ColourValue obj, BinaryWriter outStream, SerializationContext context)
        {
            // The four channels share one 32-bit word here, so this binary form is coarser than
            // the four float attributes of the XML form.
            Factory<uint>.Get().SerializeComplete(obj.GetAsARGB(), outStream, context);
        }

        public override void Deserialize(ref ColourValue inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue.SetAsARGB(Factory<uint>.Get().Deserialize(inStream, context));
        }

        public override void SerializeCompleteXml(ColourValue obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("R", obj.r));
            rootNode.AppendAttribute(new XmlEditorAttribute("G", obj.g));
            rootNode.AppendAttribute(new XmlEditorAttribute("B", obj.b));
            rootNode.AppendAttribute(new XmlEditorAttribute("A", obj.a));
        }

        public override void DeserializeXml(ref ColourValue inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A missing attribute reads as 1, so a node with no attributes at all yields opaque
            // white (1, 1, 1, 1).
            float r = rootNode.GetAttributeValue("R", (float)1);
            float g = rootNode.GetAttributeValue("G", (float)1);
            float b = rootNode.GetAttributeValue("B", (float)1);
            float a = rootNode.GetAttributeValue("A", (float)1);
            inoutValue = new ColourValue(r, g, b, a);
        }
    }
}
