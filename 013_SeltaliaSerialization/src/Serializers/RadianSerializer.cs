/*
 * Stores a Mogre Radian as its single float value in radians, handing that float to the float
 * serializer in both forms and building a new Radian from it on reading.
 */
using System;
using Mogre;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class RadianSerializer : BaseSerializer<Radian>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(Radian))
                return typeof(RadianSerializer);

            return null;
        }

        public override void SerializeComplete(Radian obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<float>.Get().SerializeComplete(obj.ValueRadians, outStream, context);
        }

        public override void Deserialize(ref Radian inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue = new Radian(Factory<float>.Get().Deserialize(inStream, context));
        }

        public override void SerializeCompleteXml(Radian obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // Unlike the Degree serializer, which writes its own attribute, this lets the float
            // serializer lay out rootNode, so the XML shape follows that serializer.
            Factory<float>.Get().SerializeCompleteXml(obj.ValueRadians, rootNode, context);
        }

        public override void DeserializeXml(ref Radian inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            inoutValue = new Radian(Factory<float>.Get().DeserializeXml(rootNode, context));
        }
    }
}
