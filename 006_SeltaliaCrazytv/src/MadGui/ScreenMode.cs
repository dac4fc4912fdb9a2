/*
 * Lists the supported aspect ratios and the axis along which a window is scaled, and converts one
 * side into the other. ConvertFromX gives height per unit of width, and ConvertFromY gives its
 * inverse; SizeCalculator uses them to derive the second side of a window from the first.
 */
namespace Seltalia.Crazytv.MadGui
{
    public static class ScreenMode
    {
        public enum Types
        {
            FourThree,
            SixteenNine,
            FourteenNine
        }

        public enum ScalingAxis
        {
            X,
            Y
        }

        public static float ConvertFromX(Types mode)
        {
            switch (mode)
            {
                case Types.FourThree:
                    return 3f / 4f;
                case Types.SixteenNine:
                    return 9f / 16f;
                case Types.FourteenNine:
                    return 9f / 14f;
                default:
                    return -1f;
            }
        }

        public static float ConvertFromY(Types mode)
        {
            return 1 / ConvertFromX(mode);
        }
    }
}
