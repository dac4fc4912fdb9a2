/*
 * Describes one change to a synchronized dictionary (add, remove, modify or clear) and writes it
 * to or reads it from a binary stream with per-type serializers from Factory. Each factory method
 * sets the method byte and only the fields that change needs. Serialize and Deserialize keep one
 * layout: a method byte, then the key and the value unless the change is a clear.
 */
#region Using Statements

using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

#endregion

namespace Seltalia.Crazytv.GameSystem.Network
{
    [System.Serializable]
    public class DictionaryChangeEntry<TKey, TValue> : ISelfSerializing<DictionaryChangeEntry<TKey, TValue>>
    {

        public static DictionaryChangeEntry<TKey, TValue> GetAdd(TKey key, TValue value)
        {
            return new DictionaryChangeEntry<TKey, TValue>() { method = METHOD_ADD, key = key, value = value };
        }

        public static DictionaryChangeEntry<TKey, TValue> GetRemove(TKey key)
        {
            // The value stays at its default but is still written by Serialize, so a remove
            // carries a default value in the stream.
            return new DictionaryChangeEntry<TKey, TValue>() { method = METHOD_REMOVE, key = key };
        }

        public static DictionaryChangeEntry<TKey, TValue> GetModify(TKey key, TValue newValue)
        {
            return new DictionaryChangeEntry<TKey, TValue>() { method = METHOD_MODIFY, key = key, value = newValue };
        }

        public static DictionaryChangeEntry<TKey, TValue> GetClear()
        {
            return new DictionaryChangeEntry<TKey, TValue>() { method = METHOD_CLEAR };
        }

        /// <summary>
        /// Bytes stored in the method field; Serialize only tests for METHOD_CLEAR, and every other
        /// value is written with both key and value.
        /// </summary>
        public const byte METHOD_REMOVE = 0x00;
        public const byte METHOD_ADD = 0x01;
        public const byte METHOD_CLEAR = 0x02;
        public const byte METHOD_MODIFY = 0x03;

        public byte method;
        public TKey key;
        public TValue value;


        public DictionaryChangeEntry()
        {
        }

        public void Serialize(BinaryWriter outStream)
        {
            Factory<byte>.Get().SerializeComplete(method, outStream);
            // A clear writes only the method byte, and Deserialize stops at the same point, so
            // both sides stay aligned.
            if (method == METHOD_CLEAR)
                return;

            Factory<TKey>.Get().SerializeComplete(key, outStream);
            Factory<TValue>.Get().SerializeComplete(value, outStream);
        }

        public void Deserialize(BinaryReader inStream)
        {
            method = Factory<byte>.Get().Deserialize(inStream);
            if (method == METHOD_CLEAR)
                return;

            key = Factory<TKey>.Get().Deserialize(inStream);
            value = Factory<TValue>.Get().Deserialize(inStream);
        }

    }
}
