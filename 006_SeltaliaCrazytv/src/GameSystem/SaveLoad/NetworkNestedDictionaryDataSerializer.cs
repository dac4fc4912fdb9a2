/*
 * Saves and loads one NetworkNestedDictionaryData entry as XML: its outer key under K, its inner
 * key under K2 and its inner value under V, each through the factory serializer for its type
 * parameter. The static lookup maps any closed NetworkNestedDictionaryData<,,> to this
 * serializer's open generic type. As in the other NetworkVar serializers, the base call comes
 * first, then the reference step, and only then the data.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Serialization;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public static class NetworkNestedDictionaryDataSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(NetworkNestedDictionaryData<,,>))
            {
                return typeof(NetworkNestedDictionaryDataSerializer<,,>);
            }

            return null;
        }
    }

    public class NetworkNestedDictionaryDataSerializer<T, U, V> : NetworkVarBaseSerializer<NetworkNestedDictionaryData<T, U, V>>
    {
        public override void SerializeCompleteXml(NetworkNestedDictionaryData<T, U, V> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            base.SerializeCompleteXml(obj, rootNode, context);
            if (SerializeRefXml(obj, rootNode, context))
            {
                return;
            }
             // The names K, K2 and V must match those read in DeserializeXml.
             Factory<T>.Get().SerializeCompleteXml(obj.Key, rootNode.AppendChildNode(new XmlEditorNode("K")), context);
             Factory<U>.Get().SerializeCompleteXml(obj.InnerKey, rootNode.AppendChildNode(new XmlEditorNode("K2")), context);
             Factory<V>.Get().SerializeCompleteXml(obj.InnerValue, rootNode.AppendChildNode(new XmlEditorNode("V")), context);
        }

        public override void DeserializeXml(ref NetworkNestedDictionaryData<T, U,V> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            base.DeserializeXml(ref inoutValue, rootNode, context);
            if (DeserializeRefXml(ref inoutValue, rootNode, null, context))
            {
                return;
            }
            // Unlike the list and inventory serializers, the reference step runs before a missing
            // instance is created, so a resolved reference returns before any blank instance is
            // made.
            if (inoutValue == null)
            {
                inoutValue = new NetworkNestedDictionaryData<T, U, V>();
            }
            // The values read here are assigned to inoutValue.
            inoutValue.Key.Set(Factory<T>.Get().DeserializeXml( rootNode.GetFirstChildNamed("K"), context));
            inoutValue.InnerKey.Set(Factory<U>.Get().DeserializeXml(rootNode.GetFirstChildNamed("K2"), context));
            inoutValue.InnerValue.Set(Factory<V>.Get().DeserializeXml(rootNode.GetFirstChildNamed("V"), context));
        }
    }
}
