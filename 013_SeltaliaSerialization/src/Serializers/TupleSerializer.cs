/*
 * Converts one-, two- and three-item System.Tuple values to and from a binary stream and an XML
 * node tree, handing each item to the serializer that Factory<T>.Get() returns for its type. The
 * static TupleSerializer maps a tuple type to the open generic serializer of the same arity, and
 * each generic class answers SerializerUsable for its own arity. The binary form is a null-flag
 * byte followed by the items in order, and reading consumes them in that same order. The XML form
 * adds one child node per item, named U, V or W, and adds nothing for a null tuple.
 */
using System;
using System.IO;

namespace Seltalia.Serialization.Serializers
{
    public static class TupleSerializer
    {
        /// <summary>
        /// Returns an open generic definition, e.g. Tuple&lt;int,string&gt; gives
        /// TupleSerializer&lt;,&gt;, which still has to be closed over the tuple's type arguments
        /// before use. Any other generic type, including tuples of four or more items, gives null.
        /// </summary>
        public static Type GetSerializerType(Type toSerialize)
        {
            // GetGenericTypeDefinition throws InvalidOperationException for a non-generic type, so
            // this check must run before the comparisons below.
            if (!toSerialize.IsGenericType)
                return null;

            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(Tuple<>))
                return typeof(TupleSerializer<>);
            else if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(Tuple<,>))
                return typeof(TupleSerializer<,>);
            else if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(Tuple<,,>))
                return typeof(TupleSerializer<,,>);
            else
                return null;
        }
    }

    public class TupleSerializer<U>: BaseSerializer<Tuple<U>>
    {
        public static bool SerializerUsable(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(Tuple<>))
                return true;
            else
                return false;
        }

        public override void SerializeComplete(Tuple<U> obj, BinaryWriter outStream, SerializationContext context)
        {
            // The flag goes through the byte serializer, so its encoding is whatever that
            // serializer writes: 1 for a null tuple, after which nothing else follows, and 0
            // before the item.
            Factory<byte>.Get().SerializeComplete(obj == null ? (byte)1 : (byte)0, outStream, context);
            if (obj == null)
                return;
            Factory<U>.Get().SerializeComplete(obj.Item1, outStream, context);
        }

        public override void Deserialize(ref Tuple<U> inoutValue, BinaryReader inStream, SerializationContext context)
        {
            // Only a flag of exactly 1 means null. Any other value is treated as present and the
            // item is read next.
            if (Factory<byte>.Get().Deserialize(inStream, context) == 1)
            {
                inoutValue = null;
                return;
            }
            U item = Factory<U>.Get().Deserialize(inStream, context);
            inoutValue = new Tuple<U>(item);
        }

        public override void SerializeCompleteXml(Tuple<U> obj, Util.Xml.XmlEditorNode rootNode, SerializationContext context)
        {
            if (obj == null)
                return;
            // The item goes into a child named "U", the name DeserializeXml looks up.
            Factory<U>.Get().SerializeCompleteXml(obj.Item1, rootNode.AppendChildNode(new Util.Xml.XmlEditorNode("U", "")), context);
        }

        public override void DeserializeXml(ref Tuple<U> inoutValue, Util.Xml.XmlEditorNode rootNode, SerializationContext context)
        {
            // A node with no children is read as null, which matches SerializeCompleteXml
            // appending nothing for a null tuple.
            if (rootNode.Children.Count == 0)
            {
                inoutValue = null;
                return;
            }
            U u = Factory<U>.Get().DeserializeXml(rootNode.GetFirstChildNamed("U"), context);
            inoutValue = new Tuple<U>(u);
        }
    }

    public class TupleSerializer<U, V> : BaseSerializer<Tuple<U, V>>
    {
        public static bool SerializerUsable(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(Tuple<,>))
                return true;
            else
                return false;
        }

        public override void SerializeComplete(Tuple<U, V> obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<byte>.Get().SerializeComplete(obj == null ? (byte)1 : (byte)0, outStream, context);
            if (obj == null)
                return;
            // The binary form carries no item names, so Item1 must be written before Item2 for
            // Deserialize to read them back into the right slots.
            Factory<U>.Get().SerializeComplete(obj.Item1, outStream, context);
            Factory<V>.Get().SerializeComplete(obj.Item2, outStream, context);
        }

        public override void Deserialize(ref Tuple<U, V> inoutValue, BinaryReader inStream, SerializationContext context)
        {
            if (Factory<byte>.Get().Deserialize(inStream, context) == 1)
            {
                inoutValue = null;
                return;
            }
            // This must be the same order as SerializeComplete: U first, then V.
            U item1 = Factory<U>.Get().Deserialize(inStream, context);
            V item2 = Factory<V>.Get().Deserialize(inStream, context);
            inoutValue = new Tuple<U, V>(item1, item2);
        }

        public override void SerializeCompleteXml(Tuple<U, V> obj, Util.Xml.XmlEditorNode rootNode, SerializationContext context)
        {
            if (obj == null)
                return;
            // The child names are fixed letters per position, whatever the item types are, so two
            // items of the same type still get distinct nodes.
            Factory<U>.Get().SerializeCompleteXml(obj.Item1, rootNode.AppendChildNode(new Util.Xml.XmlEditorNode("U", "")), context);
            Factory<V>.Get().SerializeCompleteXml(obj.Item2, rootNode.AppendChildNode(new Util.Xml.XmlEditorNode("V", "")), context);
        }

        public override void DeserializeXml(ref Tuple<U, V> inoutValue, Util.Xml.XmlEditorNode rootNode, SerializationContext context)
        {
            if (rootNode.Children.Count == 0)
            {
                inoutValue = null;
                return;
            }
            // Items are found by child name rather than by position, so the order of the child
            // nodes does not matter here.
            U u = Factory<U>.Get().DeserializeXml(rootNode.GetFirstChildNamed("U"), context);
            V v = Factory<V>.Get().DeserializeXml(rootNode.GetFirstChildNamed("V"), context);
            inoutValue = new Tuple<U, V>(u, v);
        }
    }

    public class TupleSerializer<U, V, W> : BaseSerializer<Tuple<U, V, W>>
    {
        public static bool SerializerUsable(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(Tuple<,,>))
                return true;
            else
                return false;
        }

        public override void SerializeComplete(Tuple<U, V, W> obj, BinaryWriter outStream, SerializationContext context)
        {
            Factory<byte>.Get().SerializeComplete(obj == null ? (byte)1 : (byte)0, outStream, context);
            if (obj == null)
                return;
            // Items are written in slot order, one after another with nothing between them, so the
            // reader relies on each item serializer consuming exactly what it wrote.
            Factory<U>.Get().SerializeComplete(obj.Item1, outStream, context);
            Factory<V>.Get().SerializeComplete(obj.Item2, outStream, context);
            Factory<W>.Get().SerializeComplete(obj.Item3, outStream, context);
        }

        public override void Deserialize(ref Tuple<U, V, W> inoutValue, BinaryReader inStream, SerializationContext context)
        {
            if (Factory<byte>.Get().Deserialize(inStream, context) == 1)
            {
                inoutValue = null;
                return;
            }
            // This is the same slot order as SerializeComplete: U, V, then W.
            U item1 = Factory<U>.Get().Deserialize(inStream, context);
            V item2 = Factory<V>.Get().Deserialize(inStream, context);
            W item3 = Factory<W>.Get().Deserialize(inStream, context);
            inoutValue = new Tuple<U, V, W>(item1, item2, item3);
        }

        public override void SerializeCompleteXml(Tuple<U, V, W> obj, Util.Xml.XmlEditorNode rootNode, SerializationContext context)
        {
            if (obj == null)
                return;
            // Each item gets its own child, U, V or W, under rootNode.
            Factory<U>.Get().SerializeCompleteXml(obj.Item1, rootNode.AppendChildNode(new Util.Xml.XmlEditorNode("U")), context);
            Factory<V>.Get().SerializeCompleteXml(obj.Item2, rootNode.AppendChildNode(new Util.Xml.XmlEditorNode("V")), context);
            Factory<W>.Get().SerializeCompleteXml(obj.Item3, rootNode.AppendChildNode(new Util.Xml.XmlEditorNode("W")), context);
        }

        public override void DeserializeXml(ref Tuple<U, V, W> inoutValue, Util.Xml.XmlEditorNode rootNode, SerializationContext context)
        {
            // As in the smaller arities, having no children means the tuple was null when written.
            if (rootNode.Children.Count == 0)
            {
                inoutValue = null;
                return;
            }
            U u = Factory<U>.Get().DeserializeXml(rootNode.GetFirstChildNamed("U"), context);
            V v = Factory<V>.Get().DeserializeXml(rootNode.GetFirstChildNamed("V"), context);
            W w = Factory<W>.Get().DeserializeXml(rootNode.GetFirstChildNamed("W"), context);
            inoutValue = new Tuple<U, V, W>(u, v, w);
        }
    }
}
