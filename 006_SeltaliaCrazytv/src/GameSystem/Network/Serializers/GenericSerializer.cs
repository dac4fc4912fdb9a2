/*
 * Writes a value as a 32-bit length followed by its BinaryFormatter bytes, and reads it back in
 * the same order, so other fields can sit around it in one stream.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Seltalia.Util;
using Seltalia.Util.Collections;
using Seltalia.Util.Reflection;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class GenericSerializer<T> : BaseSerializer<T>
    {
        public override void SerializeComplete(T obj, BinaryWriter outStream)
        {
            BinaryFormatter b = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            b.Serialize(ms, obj);
            byte[] data = ms.ToArray();
            ms.Dispose();

            // The length prefix lets Deserialize read exactly these bytes and leave the stream at
            // the next field.
            outStream.Write(data.Length);
            outStream.Write(data);
        }

        public override void Deserialize(ref T inoutValue, BinaryReader inStream)
        {
            BinaryFormatter b = new BinaryFormatter();
            b.Binder = new AssemblyTypesBinder(typeof(T) == typeof(System.Type), typeof(GenericSerializer<T>).Assembly, typeof(PackedBytes64).Assembly);
            byte[] data = inStream.ReadBytes(inStream.ReadInt32());

            MemoryStream ms = new MemoryStream(data);

            // The cast throws if the stored object is not a T.
            inoutValue = (T) b.Deserialize(ms);
        }
    }
}
