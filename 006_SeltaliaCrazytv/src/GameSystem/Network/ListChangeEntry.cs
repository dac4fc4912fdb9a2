/*
 * Describes one change to a synchronized list and serializes it with the per-type serializers from
 * Factory. The method byte packs the operation in its upper bits, and bit 0 marks that an index is
 * used. Serialize and Deserialize both branch on that byte to decide whether an index, an entry or
 * both follow it.
 */
#region Using Statements
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
#endregion

namespace Seltalia.Crazytv.GameSystem.Network
{
    [Serializable]
    public class ListChangeEntry<T> : ISelfSerializing<ListChangeEntry<T>>
    {
        [Flags]
        public enum Method : byte
        {
            /// <summary>
            /// Bit 0 only, combined with REMOVE or ADD. ADD (0x06) is the REMOVE and CLEAR bits
            /// together, so operations must be compared as whole values after GetMethod masks bit
            /// 0, never tested bit by bit.
            /// </summary>
            METHOD_ByIndex = 0x01,
            METHOD_CLEAR = 0x02,
            METHOD_REMOVE = 0x04,
            METHOD_ADD = 0x06
        }

        public byte method;
        public T entry;
        public int index;

        public bool IsByIndex()
        {
            Method ourValue = (Method)method;
            return ((byte)ourValue & 0x01) == 0x01;
        }

        public Method GetMethod()
        {
            Method ourValue = (Method)method;
            // Masks off bit 0: 0x05 (remove at index) gives 0x04, REMOVE, and 0x07 (set at index)
            // gives 0x06, ADD.
            return (Method)((byte)ourValue & 0xfe);
        }

        public static ListChangeEntry<T> GetAdd(T obj)
        {
            return new ListChangeEntry<T>() { method = (byte)Method.METHOD_ADD, entry = obj };
        }

        public static ListChangeEntry<T> GetRemove(T obj)
        {
            // Removal by value: the entry is written, not an index.
            return new ListChangeEntry<T>() { method = (byte)Method.METHOD_REMOVE, entry = obj };
        }

        public static ListChangeEntry<T> GetRemoveAt(int idx)
        {
            return new ListChangeEntry<T>() { method = (byte)Method.METHOD_REMOVE | (byte)Method.METHOD_ByIndex, index = idx };
        }

        public static ListChangeEntry<T> GetClear()
        {
            return new ListChangeEntry<T>() { method = (byte)Method.METHOD_CLEAR };
        }

        public static ListChangeEntry<T> GetSetAt(int idx, T obj)
        {
            // Example: index 3 with value x writes byte 0x07, then 3, then x.
            return new ListChangeEntry<T>() { method = (byte)(Method.METHOD_ADD | Method.METHOD_ByIndex), index = idx, entry = obj };
        }

        public ListChangeEntry()
        {
        }

        public void Serialize(BinaryWriter outStream)
        {
            Method ourMethod = GetMethod();

            Factory<byte>.Get().SerializeComplete(method, outStream);

            if (ourMethod == Method.METHOD_CLEAR)
                return;

            // Layouts: a clear is the byte only; remove-at is the byte and index; set-at is the
            // byte, index and entry; add and remove by value are the byte and entry.
            if (IsByIndex())
            {
                Factory<int>.Get().SerializeComplete(index, outStream);
                if (ourMethod == Method.METHOD_REMOVE)
                    return;
            }

            Factory<T>.Get().SerializeComplete(entry, outStream);
        }

        public void Deserialize(BinaryReader inStream)
        {
            method = Factory<byte>.Get().Deserialize(inStream);
            Method ourMethod = GetMethod();
            if (ourMethod == Method.METHOD_CLEAR)
                return;

            if (IsByIndex())
            {
                index = Factory<int>.Get().Deserialize(inStream);
                if (ourMethod == Method.METHOD_REMOVE)
                    return;
            }

            entry = Factory<T>.Get().Deserialize(inStream);
        }
    }
}
