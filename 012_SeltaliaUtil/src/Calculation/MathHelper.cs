/*
 * Float helpers for interpolation, byte scaling and angle wrapping, plus a generic clamp and
 * integer rounding to significant digits; every member is static.
 */
using System;

namespace Seltalia.Util.Calculation
{
    public static class MathHelper
    {
        public const Single TWO_PI = 6.2831854820251464F;
        public const Single PI = 3.1415927F;

        public const Single HALF_PI = 1.5707964F;
        public const Single QUARTER_PI = 0.7853982F;

        private const Single MAX_BYTE_VALUE = 255F;

        /// <summary>
        /// t is not clamped: 0 gives start, 1 gives end, and 2 extrapolates to 2 * end - start.
        /// </summary>
        public static Single Lerp(Single start, Single end, Single t)
        {
            return start + (end - start) * t;
        }

        /// <summary>
        /// 0 maps to 0, 255 to 1, and 128 to about 0.502.
        /// </summary>
        public static Single GetByteAsMultiplier(Byte input)
        {
            return input / MAX_BYTE_VALUE;
        }

        /// <summary>
        /// Wraps the radian so it stays between -Pi and Pi, NOT 0 and 2Pi
        /// </summary>
        /// <param name="radian"></param>
        /// <returns></returns>
        public static Single NormalizeRadian(Single radian)
        {
            // % keeps the input's sign, so the remainder lies in (-2π, 2π) and one shift by a full
            // turn suffices: 4 becomes 4 - 2π ≈ -2.283, and -4 becomes about 2.283.
            radian %= TWO_PI;

            if (radian <= -PI) //lower than -180?
                radian += TWO_PI; //then add 360

            if (radian > PI) //bigger 180?
                radian -= TWO_PI; //then subtract 360

            return radian;
        }

        /// <summary>
        /// Wraps the radian so it stays between -Pi and Pi, NOT 0 and 2Pi
        /// </summary>
        /// <param name="radian"></param>
        public static Boolean NormalizeRadian(ref Single radian)
        {
            // Returns false and leaves the value alone when it already lies in (-π, π].
            if (radian > -PI && //greater than -180?
                radian <= PI) //smaller or equal 180?
                return false; //done

            radian = NormalizeRadian(radian);
            return true;
        }


        public static T MinMax<T>(T min, T value, T max) where T : IComparable<T>
        {
            // A value equal to a bound returns that bound; min is tested first.
            if (min.CompareTo(value) >= 0)
                return min;

            if (max.CompareTo(value) <= 0)
                return max;

            return value;
        }

        public static Int32 Round(Int32 value, Int32 sigDigs)
        {
            if (value == 0)
                return 0;

            // scale is the digit count of |value|: 12345 with sigDigs 2 gives scale 5 and factor
            // 1000, 12.345 rounds to 12, and the result is 12000; factor stays 1 when sigDigs
            // covers every digit.
            Double scale = 1 + Math.Floor(Math.Log10(Math.Abs(value)));
            Double factor = Math.Pow(10, Math.Max(scale - sigDigs, 0));

            Double rounded = value / factor;
            return (Int32) (Math.Round(rounded)*factor);
        }

        public static Int32 Floor(Int64 value, Int32 sigDigs)
        {
            if (value == 0)
                return 0;

            Double scale = 1 + Math.Floor(Math.Log10(Math.Abs(value)));
            Double factor = Math.Pow(10, Math.Max(scale - sigDigs, 0));

            Double rounded = value / factor;
            // Math.Floor goes toward negative infinity, so -12345 with 2 digits gives -13000.
            return (Int32) (Math.Floor(rounded)*factor);
        }

        public static Int32 Floor(Int32 value, Int32 sigDigs)
        {
            return Floor((Int64) value, sigDigs);
        }
    }
}
