using System;
using System.Drawing;

namespace Seltalia.Util
{
    public static class Extensions
    {
        public static string[] SplitAtLineBreaks(this string text)
        {
            return text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
        }

        /// <summary>
        /// Sorts the array in place (default order) and returns it, e.g. a directory listing.
        /// </summary>
        public static T[] Sort<T>(T[] array)
        {
            Array.Sort(array);
            return array;
        }

        public static Tuple<uint, uint> ToResolution(this Size size)
        {
            return new Tuple<uint, uint>((uint)size.Width, (uint)size.Height);
        }
    }
}
