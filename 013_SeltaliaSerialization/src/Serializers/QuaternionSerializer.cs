/*
 * Reads and writes a Mogre Quaternion by its four float components. The binary form writes x, y, z
 * and w in that order through the float serializer. The XML form stores W, X, Y and Z as
 * attributes on the node.
 */
using System;
using System.IO;
using Seltalia.Util;
using Seltalia.Util.Xml;
using Mogre;

namespace Seltalia.Serialization.Serializers
{
    public class QuaternionSerializer : BaseSerializer<Quaternion>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if(toSerialize == typeof(Quaternion))
            {
                return typeof(QuaternionSerializer);
            }
            return null;
        }

        #region Binary

        public override void SerializeComplete(Quaternion obj, BinaryWriter outStream, SerializationContext context)
        {
            // Deserialize reads the floats back in this same x, y, z, w order, so the two methods
            // must change together.
            Factory<float>.Get().SerializeComplete(obj.x, outStream, context);
            Factory<float>.Get().SerializeComplete(obj.y, outStream, context);
            Factory<float>.Get().SerializeComplete(obj.z, outStream, context);
            Factory<float>.Get().SerializeComplete(obj.w, outStream, context);
        }

        public override void Deserialize(ref Quaternion inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // Each component is assigned into the passed-in struct through the ref parameter,
            // rather than by building a new Quaternion.
            inoutValue.x = Factory<float>.Get().Deserialize(inStream, context);
            inoutValue.y = Factory<float>.Get().Deserialize(inStream, context);
            inoutValue.z = Factory<float>.Get().Deserialize(inStream, context);
            inoutValue.w = Factory<float>.Get().Deserialize(inStream, context);
        }
        #endregion

        #region XML

        public override void SerializeCompleteXml(Quaternion obj, XmlEditorNode rootNode, SerializationContext context)
        {
            rootNode.AppendAttribute(new XmlEditorAttribute("W",obj.w));
            rootNode.AppendAttribute(new XmlEditorAttribute("X",obj.x));
            rootNode.AppendAttribute(new XmlEditorAttribute("Y",obj.y));
            rootNode.AppendAttribute(new XmlEditorAttribute("Z",obj.z));
        }

        public override void DeserializeXml(ref Quaternion inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // The second arguments give W 1 and X, Y, Z 0, which together form the identity
            // quaternion, a rotation of zero.
            inoutValue.w = rootNode.GetAttributeValue("W", 1.0f);
            inoutValue.x = rootNode.GetAttributeValue("X", 0.0f);
            inoutValue.y = rootNode.GetAttributeValue("Y", 0.0f);
            inoutValue.z = rootNode.GetAttributeValue("Z", 0.0f);
        }
        #endregion
    }
}
