/*
 * Stores a PackedBytes32 as the int in its PackedValue, delegating both the binary and the XML
 * form to the int serializer and rebuilding the value through the PackedBytes32 constructor on
 * reading.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;
using Seltalia.Util.Collections;

namespace Seltalia.Serialization.Serializers
{
    public class PackedBytes32Serializer : BaseSerializer<PackedBytes32>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(PackedBytes32))
                return typeof(PackedBytes32Serializer);
            return null;
        }

        public override void SerializeComplete(PackedBytes32 obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<int>.Get().SerializeComplete(obj.PackedValue, outStream, context);
        }

        public override void Deserialize(ref PackedBytes32 inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue = new PackedBytes32(Factory<int>.Get().Deserialize(inStream, context));
        }

        public override void SerializeCompleteXml(PackedBytes32 obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // The int is written straight onto rootNode with no child node, so the XML layout is
            // whatever the int serializer produces for a root node.
            Factory<int>.Get().SerializeCompleteXml(obj.PackedValue, rootNode, context);
        }

        public override void DeserializeXml(ref PackedBytes32 inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            inoutValue = new PackedBytes32(Factory<int>.Get().DeserializeXml(rootNode, context));
        }
    }
}
