/*
 * XML save and load for NetworkList. GetSerializerType maps any closed NetworkList type to the
 * open generic serializer. The generic class runs the base serializer first and returns early when
 * the node is handled as a reference. Otherwise it hands off to the static SerializeData and
 * DeserializeData, which write one E node per element and read the elements back in order. Before
 * either path runs, DeserializeXml replaces a null list with a new empty one.
 */
using Seltalia.Crazytv.GameSystem.Types;
using System.Reflection;
using System;
using Seltalia.Serialization;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public static class NetworkListSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(NetworkList<>))
            {
                return typeof(NetworkListSerializer<>);
            }
            return null;
        }
    }

    public class NetworkListSerializer<T> : NetworkVarBaseSerializer<NetworkList<T>>
    {
        public override void SerializeCompleteXml(NetworkList<T> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            base.SerializeCompleteXml(obj, rootNode, context);

            if (SerializeRefXml(obj, rootNode, context))
            {
                return;
            }

            SerializeData(obj, rootNode, context);
        }

        public override void DeserializeXml(ref NetworkList<T> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            base.DeserializeXml(ref inoutValue, rootNode, context);

            if (inoutValue == null)
            {
                inoutValue = new NetworkList<T>();
            }

            if (DeserializeRefXml(ref inoutValue, rootNode, context))
            {
                return;
            }
            DeserializeData(ref inoutValue, rootNode, context);
        }

        /// <summary>
        /// OnPreSerialization is called before any element is written. Each element is then written
        /// by the Factory serializer for T under its own E node.
        /// </summary>
        public static void SerializeData(NetworkList<T> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            obj.OnPreSerialization(context);
            foreach (var value in obj)
            {
                Factory<T>.Get().SerializeCompleteXml(value, rootNode.AppendChildNode(new XmlEditorNode("E", null)), context);
            }
        }

        public static void DeserializeData(ref NetworkList<T> inoutValue, XmlEditorNode rootNode, SerializationContext context )
        {
	        // OnPreDeserialization runs before elements are read. inoutValue must already be
	        // non-null here, which DeserializeXml ensures.
	        inoutValue.OnPreDeserialization(context);

            // Elements are appended to the private field named list, found by reflection,
            // bypassing NetworkList's own methods. They are added after any items the list already
            // holds.
            FieldInfo listFieldInfo = typeof(NetworkList<T>).GetField("list", BindingFlags.Instance | BindingFlags.NonPublic);
            System.Collections.Generic.List<T> list = (System.Collections.Generic.List<T>)listFieldInfo.GetValue(inoutValue);

            foreach (XmlEditorNode elementNode in rootNode.Children)
            {
                T value = default(T);
                Factory<T>.Get().DeserializeXml(ref value, elementNode, context);
                list.Add(value);
            }
        }
    }
}
