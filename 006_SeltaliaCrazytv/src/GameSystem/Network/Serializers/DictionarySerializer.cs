/*
 * Writes a dictionary as a null flag byte, then its count, then each key followed by its value,
 * and reads that same layout back into a new dictionary. Keys and values go through the factory
 * serializers for T and U, so writer and reader must use the same type arguments.
 */
using System.Collections.Generic;
using System.IO;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class DictionarySerializer<T, U> : BaseSerializer<Dictionary<T, U>>
    {
        public override void SerializeComplete(Dictionary<T, U> obj, BinaryWriter outStream)
        {
            // Flag 1 means null and 0 means present; a null dictionary writes only this byte.
            byte b = (byte)(obj != null ? 0 : 1);
            Factory<byte>.Get().SerializeComplete(b, outStream);
            if (obj == null)
                return;
            Factory<int>.Get().SerializeComplete(obj.Count, outStream);
            foreach (KeyValuePair<T, U> kvp in obj)
            {
                Factory<T>.Get().SerializeComplete(kvp.Key, outStream);
                Factory<U>.Get().SerializeComplete(kvp.Value, outStream);
            }
        }

        public override void Deserialize(ref Dictionary<T, U> inoutValue, BinaryReader inStream)
        {
            byte b = Factory<byte>.Get().Deserialize(inStream);
            if (b == 1)
            {
                inoutValue = null;
                return;
            }
            int c = Factory<int>.Get().Deserialize(inStream);
            inoutValue = new Dictionary<T, U>();
            for (int i = 0; i < c; i++)
            {
                T t = Factory<T>.Get().Deserialize(inStream);
                U u = Factory<U>.Get().Deserialize(inStream);
                // Add throws on a duplicate key, so a stream that repeats a key fails here.
                inoutValue.Add(t, u);
            }
        }
    }
}
