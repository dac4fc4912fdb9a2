/*
 * Serializes a Pair<U, V> by handing first and second to the serializers that Factory picks for U
 * and V. The non-generic PairSerializer only answers the registry's lookup with the open
 * PairSerializer<,>, which Factory closes over the pair's own type arguments.
 */
using System;
using Seltalia.Serialization.Engine;
using System.IO;
using Mogre;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class PairSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(Pair<,>))
            {
                return typeof(PairSerializer<,>);
            }
            return null;
        }
    }
    public class PairSerializer<U, V> : BaseSerializer<Pair<U, V>>
    {
        public override void SerializeComplete(Pair<U, V> obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<U>.Get().SerializeComplete(obj.first, outStream, context);
            Factory<V>.Get().SerializeComplete(obj.second, outStream, context);
        }

        /// <summary>
        /// A null target gets a new Pair before it is filled. An existing pair passed in is updated
        /// in place.
        /// </summary>
        public override void Deserialize(ref Pair<U, V> inoutValue, BinaryReader inStream, SerializationContext context)
        {
            if (inoutValue == null) inoutValue = new Pair<U, V>();

            inoutValue.first = Factory<U>.Get().Deserialize(inStream, context);
            inoutValue.second = Factory<V>.Get().Deserialize(inStream, context);
        }

        /// <summary>
        /// In XML, first goes into a child node F and second into a child node S. DeserializeXml
        /// finds them by those names, so their order in the document does not matter.
        /// </summary>
        public override void SerializeCompleteXml(Pair<U, V> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            Factory<U>.Get().SerializeCompleteXml(obj.first, rootNode.AppendChildNode(new XmlEditorNode("F")), context);
            Factory<V>.Get().SerializeCompleteXml(obj.second, rootNode.AppendChildNode(new XmlEditorNode("S")), context);
        }

        public override void DeserializeXml(ref Pair<U, V> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            if (inoutValue == null) inoutValue = new Pair<U, V>();

            inoutValue.first = Factory<U>.Get().DeserializeXml(rootNode.GetFirstChildNamed("F"), context);
            inoutValue.second = Factory<V>.Get().DeserializeXml(rootNode.GetFirstChildNamed("S"), context);
        }
    }
}
