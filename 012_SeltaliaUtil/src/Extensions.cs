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

        public static Tuple<uint, uint> ToResolution(this Size size)
        {
            return new Tuple<uint, uint>((uint)size.Width, (uint)size.Height);
        }
    }
}
