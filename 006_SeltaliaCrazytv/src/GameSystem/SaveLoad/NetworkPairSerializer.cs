/*
 * XML save and load for NetworkPair. GetSerializerType maps any closed NetworkPair type to the
 * open generic serializer. That serializer writes the first value under an F node and the second
 * under an S node, using the Factory serializer for each element type. Loading runs the base
 * serializer, creates a pair if none was given, returns early on a reference, and otherwise reads
 * F and S back.
 */
using Seltalia.Crazytv.GameSystem.Types;
using System;
using Seltalia.Serialization;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public static class NetworkPairSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(NetworkPair<,>))
            {
                return typeof(NetworkPairSerializer<,>);
            }
            return null;
        }
    }

    public class NetworkPairSerializer<T, U> : NetworkVarBaseSerializer<NetworkPair<T,U>>
    {
        public override void SerializeCompleteXml(NetworkPair<T, U> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            base.SerializeCompleteXml(obj, rootNode, context);

            if (SerializeRefXml(obj, rootNode, context))
            {
                return;
            }

            // The first and second properties convert the pair's NetworkVar fields to plain
            // values, so only the values are written here, not the NetworkVar wrappers.
            Factory<T>.Get().SerializeCompleteXml(obj.first, rootNode.AppendChildNode(new XmlEditorNode("F", null)), context);
            Factory<U>.Get().SerializeCompleteXml(obj.second, rootNode.AppendChildNode(new XmlEditorNode("S", null)), context);
        }

        public override void DeserializeXml(ref NetworkPair<T, U> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            base.DeserializeXml(ref inoutValue, rootNode, context);

            if (inoutValue == null)
            {
                inoutValue = new NetworkPair<T, U>();
            }

            if (DeserializeRefXml(ref inoutValue, rootNode, context))
            {
                return;
            }

            // Assigning through first and second calls Set on the pair's existing NetworkVar
            // fields rather than replacing them.
            inoutValue.first = Factory<T>.Get().DeserializeXml(rootNode.GetFirstChildNamed("F"), context);
            inoutValue.second = Factory<U>.Get().DeserializeXml(rootNode.GetFirstChildNamed("S"), context);
        }
    }
}
