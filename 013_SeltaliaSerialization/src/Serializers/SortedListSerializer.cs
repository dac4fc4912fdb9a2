/*
 * Serializes SortedList<T, U> values like the dictionary serializer: the binary form writes a null
 * flag byte, the count and key and value pairs, and the XML form uses BaseSerializer's ref id
 * attribute and one entry node per pair. A SortedList enumerates by key, so entries come out in
 * ascending key order in both forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public static class SortedListSerializer
    {
        /// <summary>
        /// Matches only closed SortedList types and returns the open definition
        /// SortedListSerializer&lt;,&gt;.
        /// </summary>
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(SortedList<,>))
                return typeof(SortedListSerializer<,>);
            return null;
        }
    }

    public class SortedListSerializer<T, U> : BaseSerializer<SortedList<T, U>>
    {
        public override void SerializeComplete(SortedList<T, U> obj, BinaryWriter outStream, SerializationContext context)
        {
            // With no ref id in the binary form, this byte marks null: 1 for null, 0 otherwise;
            // e.g. a list built by adding 2:x then 1:y writes 0, 2, 1, y, 2, x.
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

        public override void Deserialize(ref SortedList<T, U> inoutValue, BinaryReader inStream, SerializationContext context)
        {
            byte nullValue = Factory<byte>.Get().Deserialize(inStream, context);
            if (nullValue == 1)
            {
                inoutValue = null;
                return;
            }
            int count = Factory<int>.Get().Deserialize(inStream, context);
            inoutValue = new SortedList<T, U>();
            for (int i = 0; i < count; i++)
            {
                T key = Factory<T>.Get().Deserialize(inStream, context);
                U val = Factory<U>.Get().Deserialize(inStream, context);
                inoutValue.Add(key, val);
            }
        }
        
        public override void SerializeCompleteXml(SortedList<T, U> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // Null writes ref id 0 and stops; with tracking active, a list already written gets
            // only its ref id, and a first occurrence gets its id followed by the entries.
            if (SerializeRefXml(obj, rootNode, context))
                return;

            foreach (KeyValuePair<T, U> p in obj)
            {
                XmlEditorNode entryKeyValue = rootNode.AppendChildNode(new XmlEditorNode(XML_DEFAULT_ENTRY));
                Factory<T>.Get().SerializeCompleteXml(p.Key, entryKeyValue.AppendChildNode(new XmlEditorNode(XML_DEFAULT_KEY)), context);
                Factory<U>.Get().SerializeCompleteXml(p.Value, entryKeyValue.AppendChildNode(new XmlEditorNode(XML_DEFAULT_VALUE)), context);
            }
        }

        public override void DeserializeXml(ref SortedList<T, U> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A constructed list here keeps DeserializeRefXml from using GetUninitializedObject,
            // whose instance would have skipped the constructor.
            if (inoutValue == null)
                inoutValue = new SortedList<T, U>();

            if (DeserializeRefXml(ref inoutValue, rootNode, context))
                return;

            foreach (XmlEditorNode entryKeyValue in rootNode.Children)
            {
                T key = default(T);
                U val = default(U);
                Factory<T>.Get().DeserializeXml(ref key, entryKeyValue.GetFirstChildNamed(XML_DEFAULT_KEY), context);
                Factory<U>.Get().DeserializeXml(ref val, entryKeyValue.GetFirstChildNamed(XML_DEFAULT_VALUE), context);
                // Add keeps keys sorted as it inserts and throws on a duplicate key, including one
                // already in a list passed in filled.
                inoutValue.Add(key, val);
            }
        }
    }
}
