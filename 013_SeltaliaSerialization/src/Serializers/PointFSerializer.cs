/*
 * Stores a System.Drawing PointF as two floats, X then Y, each handled by the float serializer;
 * the reader takes them in the same order the writer used.
 */
using System;
using System.Drawing;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class PointFSerializer : BaseSerializer<PointF>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(PointF))
                return typeof(PointFSerializer);
            return null;
        }

        public override void SerializeComplete(PointF obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<float>.Get().SerializeComplete(obj.X, outStream, context);
            Factory<float>.Get().SerializeComplete(obj.Y, outStream, context);
        }

        public override void Deserialize(ref PointF inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // PointF is a struct, so these assignments change the caller's value through the ref
            // parameter.
            inoutValue.X = Factory<float>.Get().Deserialize(inStream, context);
            inoutValue.Y = Factory<float>.Get().Deserialize(inStream, context);
        }

        public override void SerializeCompleteXml(PointF obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // X goes into a child node F and Y into a child node S, the same names as
            // XML_DEFAULT_FIRST and XML_DEFAULT_SECOND, and the float serializer fills each child.
            Factory<float>.Get().SerializeCompleteXml(obj.X, rootNode.AppendChildNode(new XmlEditorNode("F")), context);
            Factory<float>.Get().SerializeCompleteXml(obj.Y, rootNode.AppendChildNode(new XmlEditorNode("S")), context);
        }

        public override void DeserializeXml(ref PointF inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            inoutValue.X = Factory<float>.Get().DeserializeXml(rootNode.GetFirstChildNamed("F"), context);
            inoutValue.Y = Factory<float>.Get().DeserializeXml(rootNode.GetFirstChildNamed("S"), context);
        }
    }
}
