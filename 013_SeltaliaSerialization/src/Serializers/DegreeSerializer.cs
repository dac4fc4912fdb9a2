/*
 * Stores a Mogre Degree as its single float value in degrees. The binary form passes that float to
 * the float serializer, and the XML form writes it as the attribute named by XML_DEFAULT_VALUE on
 * the node itself.
 */
using System;
using Mogre;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class DegreeSerializer : BaseSerializer<Degree>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(Degree))
                return typeof(DegreeSerializer);

            return null;
        }

        public override void SerializeComplete(Degree obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<float>.Get().SerializeComplete(obj.ValueDegrees, outStream, context);
        }

        public override void Deserialize(ref Degree inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // A new Degree is built from the float read, so whatever inoutValue held before is
            // replaced.
            inoutValue = new Degree(Factory<float>.Get().Deserialize(inStream, context));
        }

        public override void SerializeCompleteXml(Degree obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute(XML_DEFAULT_VALUE, (float)obj.ValueDegrees));
        }

        public override void DeserializeXml(ref Degree inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A missing value attribute reads as 0, so an empty node yields a zero angle.
            inoutValue = new Degree(rootNode.GetAttributeValue(XML_DEFAULT_VALUE, (float)0));
        }
    }
}
