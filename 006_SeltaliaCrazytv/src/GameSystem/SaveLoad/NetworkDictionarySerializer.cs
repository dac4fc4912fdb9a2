/*
 * XML save and load for NetworkDictionary. The static GetSerializerType maps any closed
 * NetworkDictionary type to the open generic serializer. The generic class writes each entry as an
 * E node holding a K child for the key and a V child for the value, each written by the Factory
 * serializer for its type, and reads them back in the same shape. Both directions call the base
 * serializer first and stop early when SerializeRefXml or DeserializeRefXml reports that the node
 * was handled as a reference.
 */
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using System.Collections.Generic;
using System.Reflection;
using Seltalia.Util.Xml;
using System;
using Seltalia.Serialization;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public static class NetworkDictionarySerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            // Returns the open NetworkDictionarySerializer<,> rather than a closed type. Null
            // tells the caller that this serializer does not apply.
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(NetworkDictionary<,>))
            {
                return typeof(NetworkDictionarySerializer<,>);
            }
            return null;
        }
    }

    public class NetworkDictionarySerializer<T, U> : NetworkVarBaseSerializer<NetworkDictionary<T, U>>
    {
        public override void SerializeCompleteXml(NetworkDictionary<T, U> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            base.SerializeCompleteXml(obj, rootNode, context);

            if (SerializeRefXml(obj, rootNode, context))
            {
                return;
            }

            // For a dictionary {a:1, b:2} this produces two E nodes, each with its own K and V
            // children, in the dictionary's enumeration order.
            foreach (var pair in obj)
            {
                XmlEditorNode pairNode = rootNode.AppendChildNode(new XmlEditorNode("E", null));
                Factory<T>.Get().SerializeCompleteXml(pair.Key, pairNode.AppendChildNode(new XmlEditorNode("K", null)), context);
                Factory<U>.Get().SerializeCompleteXml(pair.Value, pairNode.AppendChildNode(new XmlEditorNode("V", null)), context);
            }
        }

        public override void DeserializeXml(ref NetworkDictionary<T, U> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            base.DeserializeXml(ref inoutValue, rootNode, context);

            if (inoutValue == null)
            {
                inoutValue = new NetworkDictionary<T, U>();
            }

            if (DeserializeRefXml(ref inoutValue, rootNode, context))
            {
                return;
            }

            // Entries are written into the private field named dictionary, found by reflection,
            // instead of through NetworkDictionary.Add, so no Add change events are pushed while
            // loading.
            FieldInfo fieldInfo = thisType.GetField("dictionary", BindingFlags.NonPublic | BindingFlags.Instance);
            System.Collections.Generic.Dictionary<T, U> dictionary = (System.Collections.Generic.Dictionary<T, U>)fieldInfo.GetValue(inoutValue);

            // Every child of rootNode is treated as an E node. A key that is already present makes
            // Dictionary.Add throw ArgumentException.
            foreach (XmlEditorNode pairNode in rootNode.Children)
            {
                T key = default(T);
                U val = default(U);


                Factory<T>.Get().DeserializeXml(ref key, pairNode.GetFirstChildNamed("K"), context);
                Factory<U>.Get().DeserializeXml(ref val, pairNode.GetFirstChildNamed("V"), context);

                dictionary.Add(key, val);
            }
        }
    }
}
