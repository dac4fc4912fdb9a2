/*
 * Serializes a System.Drawing.Point as its X and Y ints, X first, through the registered int
 * serializer.
 */
using System;
using Seltalia.Serialization.Engine;
using System.IO;
using System.Drawing;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class PointSerializer : BaseSerializer<Point>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(Point))
            {
                return typeof(PointSerializer);
            }
            return null;
        }

        public override void SerializeComplete(Point obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<int>.Get().SerializeComplete(obj.X, outStream, context);
            Factory<int>.Get().SerializeComplete(obj.Y, outStream, context);
        }

        /// <summary>
        /// The target is a struct passed by ref, so assigning X and Y changes the caller's value.
        /// The read order must match the write order in SerializeComplete.
        /// </summary>
        public override void Deserialize(ref Point inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue.X = Factory<int>.Get().Deserialize(inStream, context);
            inoutValue.Y = Factory<int>.Get().Deserialize(inStream, context);
        }

        /// <summary>
        /// Unlike the rectangle's attributes, each coordinate gets its own child node, with F
        /// holding X and S holding Y. Each node is written in whatever form the int serializer
        /// produces.
        /// </summary>
        public override void SerializeCompleteXml(Point obj, XmlEditorNode rootNode, SerializationContext context)
        {
            Factory<int>.Get().SerializeCompleteXml(obj.X, rootNode.AppendChildNode(new XmlEditorNode("F")), context);
            Factory<int>.Get().SerializeCompleteXml(obj.Y, rootNode.AppendChildNode(new XmlEditorNode("S")), context);
        }

        public override void DeserializeXml(ref Point inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            inoutValue.X = Factory<int>.Get().DeserializeXml(rootNode.GetFirstChildNamed("F"), context);
            inoutValue.Y = Factory<int>.Get().DeserializeXml(rootNode.GetFirstChildNamed("S"), context);
        }
    }
}
