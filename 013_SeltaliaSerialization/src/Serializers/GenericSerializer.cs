/*
 * Stores a value of any type by running it through the .NET BinaryFormatter and carrying the
 * resulting bytes inside the engine's stream or xml node. The binary path writes an Int32 byte
 * count and then the bytes, and reading expects that prefix first. Both read paths set an
 * AssemblyTypesBinder on the formatter before deserializing and cast the result back to T.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Seltalia.Serialization.Engine;
using Seltalia.Serialization;
using Seltalia.Util.Reflection;
using Seltalia.Util.Xml;

namespace Seltalia.Serialization.Serializers
{
    public class GenericSerializer<T> : BaseSerializer<T>
    {
        public override void SerializeComplete(T obj, BinaryWriter outStream, SerializationContext context)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream memoryStream = new MemoryStream();
            formatter.Serialize(memoryStream, obj);

            // ToArray copies just the bytes written, so the length prefix matches the payload
            // exactly.
            byte[] buffer = memoryStream.ToArray();
            memoryStream.Dispose();

            // Write(int) emits a 4-byte count that Deserialize reads with ReadInt32; a 300-byte
            // payload takes 304 bytes in the stream.
            outStream.Write(buffer.Length);
            outStream.Write(buffer);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream, SerializationContext context)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new AssemblyTypesBinder(false);
            // Taking exactly the prefixed count leaves the reader positioned at the start of
            // whatever value follows.
            byte[] buffer = inStream.ReadBytes(inStream.ReadInt32());
            MemoryStream memoryStream = new MemoryStream(buffer);

            // The cast throws InvalidCastException if the stored object is not a T.
            inoutValue = (T)formatter.Deserialize(memoryStream);
        }

        public override void SerializeCompleteXml(T obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // The xml form keeps the binary formatter's bytes as base64 in the "V" attribute.
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream memoryStream = new MemoryStream();
            formatter.Serialize(memoryStream, obj);
            rootNode.AppendAttribute(new XmlEditorAttribute("V", System.Convert.ToBase64String(memoryStream.ToArray())));
            memoryStream.Dispose();
        }

        public override void DeserializeXml(ref T inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            string value = rootNode.GetAttributeValue("V", "");
            // A missing value gives the default, like the other value serializers.
            if (value.Length == 0)
            {
                inoutValue = default(T);
                return;
            }
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new AssemblyTypesBinder(false);
            MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(value));
            inoutValue = (T)formatter.Deserialize(memoryStream);
        }
    }
}
