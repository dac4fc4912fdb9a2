/*
 * XML save and load for NetworkVar. Both static classes map a closed NetworkVar type to the open
 * NetworkVarSerializer<>. The generic serializer writes two children: a CC node holding the
 * private valueHasChanged Action, written by the Factory serializer for Action, and a V node
 * holding the current value. Loading reads them back in the same order, restoring the callback by
 * reflection before setting the value. Unlike the collection serializers, this one makes no
 * reference check.
 */
using Seltalia.Crazytv.GameSystem.Network;
using System.Reflection;
using System;
using Seltalia.Serialization;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public static class NetworkVarBaseSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(NetworkVar<>))
            {
                return typeof(NetworkVarSerializer<>);
            }
            return null;
        }
    }

    public static class NetworkVarSerializer
    {
        public static System.Type GetSerializerType(System.Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(NetworkVar<>))
            {
                return typeof(NetworkVarSerializer<>);
            }
            return null;
        }
    }

    public class NetworkVarSerializer<T> : NetworkVarBaseSerializer<NetworkVar<T>>
    {
        /// <summary>
        /// Node name for the change callback. Serializing and deserializing must both use it.
        /// </summary>
        const string XML_NODE_CHANGEDCALLBACK = "CC";

        public override void SerializeCompleteXml(NetworkVar<T> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            base.SerializeCompleteXml(obj, rootNode, context);

            FieldInfo fieldInfo = thisType.GetField("valueHasChanged", BindingFlags.NonPublic | BindingFlags.Instance);
            Action callback = (Action)fieldInfo.GetValue(obj);
            
            XmlEditorNode callbackNode = rootNode.AppendChildNode(new XmlEditorNode(XML_NODE_CHANGEDCALLBACK, null));
            Factory<Action>.Get().SerializeCompleteXml(callback, callbackNode, context);
            

            // Uses NetworkVar's conversion to T to get the plain value.
            T val = (T)obj;

            var vNode = rootNode.AppendChildNode(new XmlEditorNode("V", null));
            Factory<T>.Get().SerializeCompleteXml(val, vNode, context);
        }

        public override void DeserializeXml(ref NetworkVar<T> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            base.DeserializeXml(ref inoutValue, rootNode, context);

			// inoutValue must be non-null, since no instance is created here. The callback field
			// is restored before Set is called, so it is already in place when the value is
			// applied.
			FieldInfo fieldInfo = thisType.GetField("valueHasChanged", BindingFlags.NonPublic | BindingFlags.Instance);
            Action callback = Factory<Action>.Get().DeserializeXml(rootNode.GetFirstChildNamed(XML_NODE_CHANGEDCALLBACK), context);
            fieldInfo.SetValue(inoutValue, callback);


            inoutValue.Set(Factory<T>.Get().DeserializeXml(rootNode.GetFirstChildNamed("V"), context));
        }
    }
}
