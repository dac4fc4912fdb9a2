/*
 * Sets the contract a serializer for T provides: update or complete binary writes, complete XML
 * writes, and binary and XML reads; GetSerializerType maps a type to serialize onto a serializer
 * type.
 */
using System;
using System.IO;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Engine
{
	public delegate Type GetSerializerType(Type toSerialize);

	public interface ISerializer<T>
	{
		void SerializeUpdate(T obj, BinaryWriter outStream, SerializationContext context);

		void SerializeComplete(T obj, BinaryWriter outStream, SerializationContext context);

		/// <summary>
		/// The ref form can fill or replace a value the caller already holds, while the overload
		/// below returns a new one.
		/// </summary>
		void Deserialize(ref T obj, BinaryReader inStream, SerializationContext context);

		/// <summary>
		/// Deserializes data from inStream
		/// </summary>
		T Deserialize(BinaryReader inStream, SerializationContext context);

		void SerializeCompleteXml(T obj, XmlEditorNode rootNode, SerializationContext context);

		void DeserializeXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context);

		T DeserializeXml(XmlEditorNode rootNode, SerializationContext context);
	}
}
