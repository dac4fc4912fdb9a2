/*
 * Packs up to four bytes into an int, or up to eight into a long, with the first byte in the
 * lowest eight bits, and unpacks them again through BitConverter. Both classes use the same
 * layout. The shorter constructors zero-fill the high bytes, and the params constructor copies as
 * many bytes as fit. Contains is a plain array search that does not look at any packed value.
 */
using System;
using System.Text;

namespace Seltalia.Util.Collections
{
    /// <summary>
    /// Helper class to pack bytes into ints.
    /// </summary>
    [Serializable]
    public class PackedBytes32
    {
        /// <summary>
        /// Number of bytes one packed value holds.
        /// </summary>
        public const int COUNT = 4;

        public int PackedValue { get; private set; }

        public PackedBytes32(int packedValue)
        {
            this.PackedValue = packedValue;
        }

        public PackedBytes32(byte value1, byte value2)
            : this(value1, value2, 0, 0)
        { }

        public PackedBytes32(byte value1, byte value2, byte value3)
            : this(value1, value2, value3, 0)
        { }

        public PackedBytes32(byte value1, byte value2, byte value3, byte value4)
        {
            this.Init(value1, value2, value3, value4);
        }

        public PackedBytes32(params byte[] values)
        {
            // Missing entries become 0 and entries past the fourth are ignored; a null array
            // throws at values.Length.
            byte[] temp = new byte[4];

            for (int i = 0; i < 4; i++)
            {
                if (i < values.Length)
                    temp[i] = values[i];
                else
                    temp[i] = 0;
            }

            this.Init(temp[0], temp[1], temp[2], temp[3]);
        }

        private void Init(byte value1, byte value2, byte value3, byte value4)
        {
            // Example: bytes 01, 02, 03, 04 give 0x04030201; a fourth byte of 0x80 or more sets
            // the sign bit, so PackedValue turns negative.
            this.PackedValue = ((byte)value1 << 0) | ((byte)value2 << 8) | ((byte)value3 << 16) | ((byte)value4 << 24);
        }

        public byte[] GetBytes()
        {
            // BitConverter uses the machine's byte order, so the array comes back in constructor
            // order only on little-endian systems.
            return BitConverter.GetBytes(PackedValue);
        }

        /// <summary>
        /// Searches only the given array; a null collection throws.
        /// </summary>
        public static bool Contains(byte value, byte[] collection)
        {
            for (int i = 0; i < collection.Length; i++)
            {
                if (collection[i] == value)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Helper class to pack bytes into longs.
    /// </summary>
    [Serializable]
    public class PackedBytes64
    {
        public const int COUNT = 8;

        public long PackedValue { get; private set; }

        /// <summary>
        /// Stores the given long as is, so GetBytes reproduces its bytes.
        /// </summary>
        public PackedBytes64(long packedValue)
        {
            this.PackedValue = packedValue;
        }

        public PackedBytes64(byte value1, byte value2)
            : this(value1, value2, 0, 0, 0, 0, 0, 0)
        { }

        public PackedBytes64(byte value1, byte value2, byte value3)
            : this(value1, value2, value3, 0, 0, 0, 0, 0)
        { }

        public PackedBytes64(byte value1, byte value2, byte value3, byte value4)
            : this(value1, value2, value3, value4, 0, 0, 0, 0)
        { }

        public PackedBytes64(byte value1, byte value2, byte value3, byte value4, byte value5)
            : this(value1, value2, value3, value4, value5, 0, 0, 0)
        { }

        public PackedBytes64(byte value1, byte value2, byte value3, byte value4, byte value5, byte value6)
            : this(value1, value2, value3, value4, value5, value6, 0, 0)
        { }

        public PackedBytes64(byte value1, byte value2, byte value3, byte value4, byte value5, byte value6, byte value7)
            : this(value1, value2, value3, value4, value5, value6, value7, 0)
        { }

        public PackedBytes64(byte value1, byte value2, byte value3, byte value4, byte value5, byte value6, byte value7, byte value8)
        {
            this.Init(value1, value2, value3, value4, value5, value6, value7, value8);
        }

        public PackedBytes64(params byte[] values)
        {
            byte[] temp = new byte[8];

            for (int i = 0; i < 8; i++)
            {
                if (i < values.Length)
                    temp[i] = values[i];
                else
                    temp[i] = 0;
            }

            this.Init(temp[0], temp[1], temp[2], temp[3], temp[4], temp[5], temp[6], temp[7]);
        }

        private void Init(byte value1, byte value2, byte value3, byte value4, byte value5, byte value6, byte value7, byte value8)
        {
            // The long casts are required: shifting an int by 32 or more masks the count to five
            // bits, so value5 would land back on bits 0 to 7.
            this.PackedValue = ((long)value1 << 0) | ((long)value2 << 8) | ((long)value3 << 16) | ((long)value4 << 24) | ((long)value5 << 32) | ((long)value6 << 40) | ((long)value7 << 48) | ((long)value8 << 56);
        }

        public byte[] GetBytes()
        {
            // Returns eight bytes, in machine byte order like the 32-bit form.
            return BitConverter.GetBytes(PackedValue);
        }

        public static bool Contains(byte value, byte[] collection)
        {
            for (int i = 0; i < collection.Length; i++)
            {
                if (collection[i] == value)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
