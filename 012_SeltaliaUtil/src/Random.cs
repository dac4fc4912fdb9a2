using System.Collections.Generic;
using System.Linq;

namespace Seltalia.Util
{
    /// <summary>
    /// One shared random source for the whole program. The Project methods are not random: they
    /// map the same input to the same output, spread evenly over their range.
    /// </summary>
    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Next(int maxValue)
        {
            lock (random) return random.Next(maxValue);
        }

        // A range given the wrong way round turns around (AIData.GetRandomWaitingTime relies on it).
        public static int Next(int minValue, int maxValue)
        {
            lock (random) return minValue <= maxValue ? random.Next(minValue, maxValue) : random.Next(maxValue, minValue);
        }

        public static double NextDouble()
        {
            lock (random) return random.NextDouble();
        }

        public static float NextFloat()
        {
            return (float)NextDouble();
        }

        public static float NextFloat(float minValue, float maxValue)
        {
            return minValue + (maxValue - minValue) * NextFloat();
        }

        /// <summary>
        /// A long between minValue (inclusive) and maxValue (exclusive), drawn through a double.
        /// </summary>
        public static long NextFakeLong(long minValue, long maxValue)
        {
            return minValue + (long)((maxValue - minValue) * NextDouble());
        }

        public static T NextItem<T>(IEnumerable<T> items)
        {
            IList<T> list = items as IList<T> ?? items.ToList();
            return list[Next(list.Count)];
        }

        private static uint Hash(uint x)
        {
            x ^= x >> 16;
            x *= 0x7feb352d;
            x ^= x >> 15;
            x *= 0x846ca68b;
            x ^= x >> 16;
            return x;
        }

        public static byte Project(int value)
        {
            return (byte)(Hash((uint)value) >> 24);
        }

        public static byte Project(ushort value1, ushort value2)
        {
            return Project((value1 << 16) | value2);
        }

        public static ushort ProjectUInt16(int value)
        {
            return (ushort)(Hash((uint)value) >> 16);
        }
    }
}
