using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Seltalia.Serialization.Engine;
using Seltalia.Serialization;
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

            byte[] buffer = memoryStream.ToArray();
            memoryStream.Dispose();

            outStream.Write(buffer.Length);
            outStream.Write(buffer);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream, SerializationContext context)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            byte[] buffer = inStream.ReadBytes(inStream.ReadInt32());
            MemoryStream memoryStream = new MemoryStream(buffer);

            inoutValue = (T)formatter.Deserialize(memoryStream);
        }
    }
}
