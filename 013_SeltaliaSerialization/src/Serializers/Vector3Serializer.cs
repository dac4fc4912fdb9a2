/*
 * Stores a Mogre Vector3 as floats x, y and z. The binary form writes them in that order through
 * the float serializer, and the XML form writes them as attributes X, Y and Z on the node itself.
 */
using System;
using Mogre;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class Vector3Serializer : BaseSerializer<Vector3>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(Vector3))
                return typeof(Vector3Serializer);
            return null;
        }

        public override void SerializeComplete(Vector3 obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<float>.Get().SerializeComplete(obj.x, outStream, context);
            Factory<float>.Get().SerializeComplete(obj.y, outStream, context);
            Factory<float>.Get().SerializeComplete(obj.z, outStream, context);
        }

        public override void Deserialize(ref Vector3 inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // Fields are read in the same x, y, z order the writer used; changing the order on
            // either side shifts every component.
            inoutValue.x = Factory<float>.Get().Deserialize(inStream, context);
            inoutValue.y = Factory<float>.Get().Deserialize(inStream, context);
            inoutValue.z = Factory<float>.Get().Deserialize(inStream, context);
        }

        public override void SerializeCompleteXml(Vector3 obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("X", obj.x));
            rootNode.AppendAttribute(new XmlEditorAttribute("Y", obj.y));
            rootNode.AppendAttribute(new XmlEditorAttribute("Z", obj.z));
        }

        public override void DeserializeXml(ref Vector3 inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A missing attribute reads as 0, and a new Vector3 replaces whatever inoutValue held,
            // so absent X, Y and Z give the zero vector.
            float x = rootNode.GetAttributeValue("X", (float)0);
            float y = rootNode.GetAttributeValue("Y", (float)0);
            float z = rootNode.GetAttributeValue("Z", (float)0);
            inoutValue = new Vector3(x, y, z);
        }
    }
}
