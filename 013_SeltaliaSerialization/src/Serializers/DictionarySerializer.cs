/*
 * Serializes Dictionary<T, U> values, handing each key and value to the serializer Factory returns
 * for its type. The binary form writes a null flag byte, the count, then key and value pairs in
 * enumeration order. The XML form uses BaseSerializer's ref id attribute for null and repeated
 * instances, else one entry node per pair.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class DictionarySerializer
    {
        /// <summary>
        /// Matches only closed Dictionary types and returns the open definition
        /// DictionarySerializer&lt;,&gt;, with no type arguments bound.
        /// </summary>
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                return typeof(DictionarySerializer<,>);
            return null;
        }
    }

    public class DictionarySerializer<T, U> : BaseSerializer<Dictionary<T, U>>
    {
        public override void SerializeComplete(Dictionary<T, U> obj, BinaryWriter outStream, SerializationContext context)
        {
            // The binary form carries no ref id, so this byte alone marks null: 1 for null, 0
            // otherwise; e.g. {a:1, b:2} writes 0, 2, a, 1, b, 2.
            byte nullValue = (byte)(obj == null ? 1 : 0);
            Factory<byte>.Get().SerializeComplete(nullValue, outStream, context);
            if (obj == null) return;
            Factory<int>.Get().SerializeComplete(obj.Count, outStream, context);
            foreach (KeyValuePair<T, U> p in obj)
            {
                Factory<T>.Get().SerializeComplete(p.Key, outStream, context);
                Factory<U>.Get().SerializeComplete(p.Value, outStream, context);
            }
        }

        public override void Deserialize(ref Dictionary<T, U> inoutValue, BinaryReader inStream, SerializationContext context)
        {
            byte nullValue = Factory<byte>.Get().Deserialize(inStream, context);
            if (nullValue == 1)
            {
                inoutValue = null;
                return;
            }
            int count = Factory<int>.Get().Deserialize(inStream, context);
            inoutValue = new Dictionary<T, U>();
            for (int i = 0; i < count; i++)
            {
                T key = Factory<T>.Get().Deserialize(inStream, context);
                U val = Factory<U>.Get().Deserialize(inStream, context);
                inoutValue.Add(key, val);
            }
        }

        public override void SerializeCompleteXml(Dictionary<T, U> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // Null writes ref id 0 and stops; with tracking active, a dictionary already written
            // gets only its ref id, and a first occurrence gets its new id followed by the
            // entries.
            if (SerializeRefXml(obj, rootNode, context))
                return;

            foreach (KeyValuePair<T, U> p in obj)
            {
                XmlEditorNode entryKeyValue = rootNode.AppendChildNode(new XmlEditorNode(XML_DEFAULT_ENTRY));
                Factory<T>.Get().SerializeCompleteXml(p.Key, entryKeyValue.AppendChildNode(new XmlEditorNode(XML_DEFAULT_KEY)), context);
                Factory<U>.Get().SerializeCompleteXml(p.Value, entryKeyValue.AppendChildNode(new XmlEditorNode(XML_DEFAULT_VALUE)), context);
            }
        }

        public override void DeserializeXml(ref Dictionary<T, U> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A constructed dictionary here makes DeserializeRefXml skip GetUninitializedObject,
            // so entries go into a Dictionary whose constructor ran; a new ref id registers this
            // instance.
            if (inoutValue == null)
                inoutValue = new Dictionary<T, U>();

            if (DeserializeRefXml(ref inoutValue, rootNode, context))
                return;

            // Each child is read as an entry with K and V nodes; Add throws on a key already
            // present, including in a dictionary passed in filled.
            foreach (XmlEditorNode entryKeyValue in rootNode.Children)
            {
                T key = default(T);
                U val = default(U);
                Factory<T>.Get().DeserializeXml(ref key, entryKeyValue.GetFirstChildNamed(XML_DEFAULT_KEY), context);
                Factory<U>.Get().DeserializeXml(ref val, entryKeyValue.GetFirstChildNamed(XML_DEFAULT_VALUE), context);
                inoutValue.Add(key, val);
            }
        }
    }
}
