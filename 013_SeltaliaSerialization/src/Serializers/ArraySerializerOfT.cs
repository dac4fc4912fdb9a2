/*
 * Serializes arrays of T by handing the length and each element to the serializer Factory returns
 * for that type. Binary data is an int count followed by the elements in order. XML writes one "E"
 * child per element, and both XML methods return early when the base reference helpers report the
 * node handled.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Seltalia.Util.Xml;


namespace Seltalia.Serialization.Serializers
{
	public class ArraySerializer<T> : BaseSerializer<T[]>
	{
		public override void SerializeComplete(T[] obj, BinaryWriter outStream, SerializationContext context)
		{
			// Null is written as count 0, so it reads back as an empty array, not null.
			if (obj == null)
			{
				Factory<int>.Get().SerializeComplete(0, outStream, context);
				return;
			}

			Factory<int>.Get().SerializeComplete(obj.Length, outStream, context);
			for (int i = 0; i < obj.Length; ++i)
			{
				Factory<T>.Get().SerializeComplete(obj[i], outStream, context);
			}
		}

		public override void Deserialize(ref T[] inoutValue, BinaryReader inStream, SerializationContext context)
		{
			int size = Factory<int>.Get().Deserialize(inStream, context);
			// Negative counts are rejected; a count of 0 yields an empty array.
			if (size < 0)
				throw new InvalidDataException("Invalid array length: " + size);

			List<T> list = new List<T>();
			for (int i = 0; i < size; ++i)
			{
				list.Add(Factory<T>.Get().Deserialize(inStream, context));
			}

			inoutValue = list.ToArray();
		}

		public override void SerializeCompleteXml(T[] obj, XmlEditorNode rootNode, SerializationContext context)
		{
			if (SerializeRefXml(obj, rootNode, context))
				return;

			foreach (T entry in obj)
			{
				XmlEditorNode node = rootNode.AppendChildNode(new XmlEditorNode("E"));
				Factory<T>.Get().SerializeCompleteXml(entry, node, context);
			}
		}

		public override void DeserializeXml(ref T[] inoutValue, XmlEditorNode rootNode, SerializationContext context)
		{
			if (DeserializeRefXml(ref inoutValue, rootNode, null, context))
				return;

			// An array already assigned is replaced by the stored elements.
			if (inoutValue != null)
				inoutValue = null;

			List<T> list = new List<T>();
			// Every child becomes one element in document order; the child's name is not checked.
			foreach (XmlEditorNode node in rootNode.Children)
			{
				T inner = default(T);
				Factory<T>.Get().DeserializeXml(ref inner, node, context);
				list.Add(inner);
			}

			inoutValue = list.ToArray();
			RegisterInstance(inoutValue, rootNode, context);
		}
	}
}
