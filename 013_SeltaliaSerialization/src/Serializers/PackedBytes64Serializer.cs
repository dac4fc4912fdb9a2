/*
 * Stores a PackedBytes64 as the long in its PackedValue, delegating both the binary and the XML
 * form to the long serializer and rebuilding the value through the PackedBytes64 constructor on
 * reading.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;
using Seltalia.Util.Collections;

namespace Seltalia.Serialization.Serializers
{
    public class PackedBytes64Serializer : BaseSerializer<PackedBytes64>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(PackedBytes64))
                return typeof(PackedBytes64Serializer);
            return null;
        }

        public override void SerializeComplete(PackedBytes64 obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<long>.Get().SerializeComplete(obj.PackedValue, outStream, context);
        }

        public override void Deserialize(ref PackedBytes64 inoutValue, BinaryReader inStream, SerializationContext context)
        {
            inoutValue = new PackedBytes64(Factory<long>.Get().Deserialize(inStream, context));
        }

        public override void SerializeCompleteXml(PackedBytes64 obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // The long is written straight onto rootNode with no child node, so the XML layout is
            // whatever the long serializer produces for a root node.
            Factory<long>.Get().SerializeCompleteXml(obj.PackedValue, rootNode, context);
        }

        public override void DeserializeXml(ref PackedBytes64 inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            inoutValue = new PackedBytes64(Factory<long>.Get().DeserializeXml(rootNode, context));
        }
    }
}
