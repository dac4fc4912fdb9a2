/*
 * Serializes a delegate by its parts and rebuilds it from them on read. A delegate whose
 * invocation list has more than one entry is written as that list. Any other delegate is written
 * as its delegate type, its target object and its MethodInfo, each through the serializer that
 * Factory returns for that type. Reading takes the parts in the same order and rebuilds the
 * delegate with Delegate.Combine or Delegate.CreateDelegate. The binary form marks the multicast
 * case with a leading bool and relies on a fixed order; the XML form uses an attribute and named
 * child nodes.
 */
using System;
using System.IO;
using System.Reflection;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class DelegateSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            // Any delegate type matches here, and the generic serializer is closed over the exact
            // delegate type; every other type gets null.
            if (typeof(Delegate).IsAssignableFrom(toSerialize))
                return typeof(DelegateSerializer<>).MakeGenericType(toSerialize);
            else
                return null;
        }
    }

    public class DelegateSerializer<T> : BaseSerializer<T> where T : class
    {
        /// <summary>
        /// Node and attribute names for the XML form; DeserializeXml looks up the same constants,
        /// so renaming one makes XML written with the old names unreadable.
        /// </summary>
        private const string XML_NODE_TYPE = "T";
        private const string XML_MULTICAST = "MC";
        private const string XML_NODE_TARGET = "TG";
        private const string XML_NODE_TARGET_OBJECT = "O";
        private const string XML_NODE_METHOD = "M";

        protected override bool TrackReferences { get { return false; } }
        protected override bool AutoRegisterRefs { get { return false; } }

        //<editor-fold desc="Binary">
        public override void SerializeComplete(T obj, BinaryWriter outStream, SerializationContext context)
        {
            // When SerializeRef returns true it has already handled obj and nothing more is
            // written; Deserialize mirrors this check with DeserializeRef.
            if (SerializeRef(obj, outStream, context))
                return;

            // Same parts as the xml form: multicast flag (then the invocation list), or type, target and method.
            Delegate del = obj as Delegate;
            // A single-cast delegate yields an array holding just itself, so only a Length greater
            // than 1 means the delegate is multicast.
            Delegate[] invocList = del.GetInvocationList();
            outStream.Write(invocList.Length > 1);
            if (invocList.Length > 1)
            {
                // The whole list is written as a single Delegate[] value; on read,
                // Delegate.Combine joins the entries again in list order.
                Factory<Delegate[]>.Get().SerializeComplete(invocList, outStream, context);
                return;
            }

            // The parts go in the order type, target, method, and Deserialize reads them in
            // exactly that order, because nothing in the binary stream marks where each part
            // starts. A static method's null target is still written here.
            Factory<Type>.Get().SerializeComplete(del.GetType(), outStream, context);
            Factory<object>.Get().SerializeComplete(del.Target, outStream, context);
            Factory<MethodInfo>.Get().SerializeComplete(del.Method, outStream, context);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream, SerializationContext context)
        {
            uint refid;
            if (DeserializeRef(ref inoutValue, inStream, out refid, context))
                return;

            // This reads the multicast flag written by SerializeComplete and selects between the
            // two layouts.
            if (inStream.ReadBoolean())
            {
                Delegate[] invocList = Factory<Delegate[]>.Get().Deserialize(inStream, context);
                // The as-cast yields null if the combined delegate is not a T.
                inoutValue = Delegate.Combine(invocList) as T;
                return;
            }

            Type type = Factory<Type>.Get().Deserialize(inStream, context);
            object target = Factory<object>.Get().Deserialize(inStream, context);
            MethodInfo method = Factory<MethodInfo>.Get().Deserialize(inStream, context);
            inoutValue = CreateDelegate(type, target, method) as T;
        }
        //</editor-fold>

        //<editor-fold desc="Xml">
        public override void SerializeCompleteXml(T obj, XmlEditorNode rootNode, SerializationContext context)
        {
            if (SerializeRefXml(obj, rootNode, context))
                return;

            Delegate del = obj as Delegate;
            Delegate[] invocList = del.GetInvocationList();
            if (invocList.Length > 1)
            {
                // The MC attribute is written only for multicast delegates; DeserializeXml treats
                // an absent MC as "0", the single-cast form.
                rootNode.AppendAttribute(new XmlEditorAttribute(DelegateSerializer<T>.XML_MULTICAST, "1"));
                var multiDelSer = Factory<Delegate[]>.Get();
                // The list goes into rootNode itself rather than into a child node, and
                // DeserializeXml reads it back from rootNode.
                multiDelSer.SerializeCompleteXml(invocList, rootNode, context);
                return;
            }

            MethodInfo method = del.Method;
            object target = del.Target;

            var methodSer = Factory<MethodInfo>.Get();
            var objectSer = Factory<object>.Get();
            var typeSer = Factory<Type>.Get();

            XmlEditorNode typeNode = new XmlEditorNode(DelegateSerializer<T>.XML_NODE_TYPE);
            typeSer.SerializeCompleteXml(del.GetType(), rootNode.AppendChildNode(typeNode), context);

            // The TG node is always written. Only its O child is left out when the target is null,
            // and DeserializeXml reads a missing O as a null target.
            XmlEditorNode targetNode = rootNode.AppendChildNode(new XmlEditorNode(DelegateSerializer<T>.XML_NODE_TARGET));

            if (target != null)
            {
                XmlEditorNode targetObjectNode = new XmlEditorNode(DelegateSerializer<T>.XML_NODE_TARGET_OBJECT);
                objectSer.SerializeCompleteXml(target, targetNode.AppendChildNode(targetObjectNode), context);
            }

            methodSer.SerializeCompleteXml(method, rootNode.AppendChildNode(new XmlEditorNode(DelegateSerializer<T>.XML_NODE_METHOD)), context);
        }

        public override void DeserializeXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            if (DeserializeRefXml(ref inoutValue, rootNode, null, context))
                return;

            bool isMulticast = rootNode.GetAttributeValue(DelegateSerializer<T>.XML_MULTICAST, "0") == "1";

            var methodSer = Factory<MethodInfo>.Get();
            var objectSer = Factory<object>.Get();
            var typeSer = Factory<Type>.Get();
            var multiDelSer = Factory<Delegate[]>.Get();
            
            if(isMulticast)
            {
                Delegate[] invocList = multiDelSer.DeserializeXml(rootNode, context);
                inoutValue = Delegate.Combine(invocList) as T;
            }
            else
            {
                // If the T child is absent, the delegate type falls back to thisType.
                Type type = this.thisType;
                MethodInfo method = null;
                object target = null;

                XmlEditorNode typeChild = rootNode.GetFirstChildNamed(DelegateSerializer<T>.XML_NODE_TYPE);
                if (typeChild != null)
                {
                    type = typeSer.DeserializeXml(typeChild, context);
                }

                XmlEditorNode targetNode = rootNode.GetFirstChildNamed(DelegateSerializer<T>.XML_NODE_TARGET);
                XmlEditorNode targetObjectNode = targetNode.GetFirstChildNamed(DelegateSerializer<T>.XML_NODE_TARGET_OBJECT);
                if (targetObjectNode != null)
                {
                    target = objectSer.DeserializeXml(targetObjectNode, context);
                }

                method = methodSer.DeserializeXml(rootNode.GetFirstChildNamed(DelegateSerializer<T>.XML_NODE_METHOD), context);

                Delegate newDelegate = CreateDelegate(type, target, method);
                inoutValue = newDelegate as T;
            }
        }
        /// <summary>
        /// A null target selects the static overload. Otherwise the target is bound to the method
        /// as its instance. Delegate.CreateDelegate throws when the method does not fit the
        /// delegate type.
        /// </summary>
        private Delegate CreateDelegate(Type delegateType, object target, MethodInfo method)
        {
            if (target == null)
            {
                return Delegate.CreateDelegate(delegateType, method);
            }
            else
            {
                return Delegate.CreateDelegate(delegateType, target, method);
            }
        }
    }
}
