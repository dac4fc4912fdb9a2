/*
 * Stores a Mogre Vector2 as floats x then y. The binary form writes them through the float
 * serializer, and the XML form writes them as attributes X and Y on the node itself.
 */
using System;
using Mogre;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class Vector2Serializer : BaseSerializer<Vector2>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(Vector2))
                return typeof(Vector2Serializer);
            return null;
        }

        public override void SerializeComplete(Vector2 obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<float>.Get().SerializeComplete(obj.x, outStream, context);
            Factory<float>.Get().SerializeComplete(obj.y, outStream, context);
        }

        public override void Deserialize(ref Vector2 inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // The reader assigns x and y on the passed-in value in the order the writer wrote
            // them; swapping either side swaps the components.
            inoutValue.x = Factory<float>.Get().Deserialize(inStream, context);
            inoutValue.y = Factory<float>.Get().Deserialize(inStream, context);
        }

        public override void SerializeCompleteXml(Vector2 obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("X", obj.x));
            rootNode.AppendAttribute(new XmlEditorAttribute("Y", obj.y));
        }

        public override void DeserializeXml(ref Vector2 inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A missing attribute reads as 0, so an empty node gives the zero vector.
            inoutValue.x = rootNode.GetAttributeValue("X", (float)0);
            inoutValue.y = rootNode.GetAttributeValue("Y", (float)0);
        }
    }
}
