/*
 * XML save and load for NetworkNestedDictionary, which keeps its data in a protected field named
 * KeyKeyValue holding a NetworkDictionary of NetworkDictionary. Neither direction walks the
 * entries itself. Each one reads that field by reflection and hands it to the Factory serializer
 * for the outer NetworkDictionary type under a V node, so the nested layout comes from the
 * dictionary serializer applied at both levels. Both directions run the base serializer first and
 * return early on a reference.
 */
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util.Xml;
using System.Reflection;
using Seltalia.Serialization;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public class NetworkNestedDictionarySerializer<T, U, V> : NetworkVarBaseSerializer<NetworkNestedDictionary<T, U, V>>
    {
        public override void SerializeCompleteXml(Seltalia.Crazytv.GameSystem.Types.NetworkNestedDictionary<T,U,V> obj, Seltalia.Util.Xml.XmlEditorNode rootNode, Seltalia.Serialization.SerializationContext context)
        {
            base.SerializeCompleteXml(obj, rootNode, context);

            if (SerializeRefXml(obj, rootNode, context))
            {
                return;
            }
            
            // KeyKeyValue is protected, so it is read by reflection. For outer keys x and y the
            // result is one V node containing two E entries, and each entry's V child is itself a
            // serialized inner dictionary.
            FieldInfo fieldInfo = thisType.GetField("KeyKeyValue", BindingFlags.NonPublic | BindingFlags.Instance);
            NetworkDictionary<T, NetworkDictionary<U, V>> vars = (NetworkDictionary<T, NetworkDictionary<U, V>>)fieldInfo.GetValue(obj);

            XmlEditorNode vNode = rootNode.AppendChildNode(new XmlEditorNode("V", null));
            Factory<NetworkDictionary<T, NetworkDictionary<U,V>>>.Get().SerializeCompleteXml(vars, vNode, context);
        }

        public override void DeserializeXml(ref NetworkNestedDictionary<T, U, V> inoutValue, Seltalia.Util.Xml.XmlEditorNode rootNode, Seltalia.Serialization.SerializationContext context)
        {
            base.DeserializeXml(ref inoutValue, rootNode, context);

            // In this serializer the reference check comes before a null inoutValue is replaced
            // with a new instance.
            if (DeserializeRefXml(ref inoutValue, rootNode, null, context))
            {
                return;
            }

            if (inoutValue == null)
            {
                inoutValue = new NetworkNestedDictionary<T, U, V>();
            }

            FieldInfo fieldInfo = thisType.GetField("KeyKeyValue", BindingFlags.NonPublic | BindingFlags.Instance);
            NetworkDictionary<T, NetworkDictionary<U, V>> vars = (NetworkDictionary<T, NetworkDictionary<U, V>>)fieldInfo.GetValue(inoutValue);

            // Deserializes the V node into the dictionary read from KeyKeyValue, which is passed
            // by ref.
            Factory<NetworkDictionary<T, NetworkDictionary<U, V>>>.Get().DeserializeXml(ref vars, rootNode.GetFirstChildNamed("V"), context);
        }
    }
}
