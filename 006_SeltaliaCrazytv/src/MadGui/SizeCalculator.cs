/*
 * Computes where a window sits on screen, either covering the whole resolution or scaled to an
 * aspect ratio and anchored. ScaledWindow first derives width and height with CalculateSize, then
 * places that box with CalculateLocation, and returns both as a DoubleRect. The size step throws
 * when the scale is outside (0, 1] or when the result would exceed the resolution.
 */
using System;

using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public static class SizeCalculator
    {
        #region Stuff for handling screen modes

        public static DoubleRect FullScreenWindow(Size ScreenResolution)
        {
            return new DoubleRect(0.0, 0.0, ScreenResolution.Width, ScreenResolution.Height);
        }

        public static DoubleRect ScaledWindow(AnchorStyles align, ScreenMode.Types mode, Size ScreenResolution, float scale,
                                              ScreenMode.ScalingAxis axis)
        {
            // Calculate width and height
            int width, height;
            // With axis X the scaled side is the width. For example, 1920 by 1080 at scale 0.5 in
            // SixteenNine gives width 960 and height (int)(960 * 0.5625) = 540.
            CalculateSize(mode, ScreenResolution, scale, axis, out width, out height);

            // Calculate location
            int x, y;
            CalculateLocation(align, ScreenResolution, width, height, out x, out y);

            // Return a new rectangle
            return new DoubleRect(x, y, width, height);
        }

        private static void CalculateSize(ScreenMode.Types mode, Size ScreenResolution, float scale, ScreenMode.ScalingAxis axis,
                                          out int width, out int height)
        {
            // check the scaling factor
            if (scale <= 0 || scale > 1)
            {
                throw new ArgumentOutOfRangeException("scale", "The scaling factor must be 0 < X <= 1");
            }

            if (axis == ScreenMode.ScalingAxis.X)
            {
                width = (int) (scale*ScreenResolution.Width);
                height = (int) (width*ScreenMode.ConvertFromX(mode));
            }
            else if (axis == ScreenMode.ScalingAxis.Y)
            {
                // Both sides are truncated to int. For example, with axis Y in FourThree at 1920
                // by 1080 and scale 1, height is 1080 and width is (int)(1080 * 1.3333334) = 1440.
                height = (int) (scale*ScreenResolution.Height);
                width = (int) (height*ScreenMode.ConvertFromY(mode));
            }
            else
            {
                throw new ArgumentOutOfRangeException("axis", "Invalid scaling axis");
            }

            // Scaling one axis can make the other too large. For example, FourThree at scale 1
            // along X on a 1920 by 1080 screen asks for height 1440, and this check rejects it.
            if (height > ScreenResolution.Height || width > ScreenResolution.Width)
            {
                throw new ArgumentException("The resulting size is bigger than the existing resolution");
            }
        }

        private static void CalculateLocation(AnchorStyles align, Size ScreenResolution, int width, int height, out int x,
                                              out int y)
        {
            // With no Right, Bottom or Horizontal flag the window stays in the top-left corner.
            // Right and Bottom push it flush to those edges, so 960 by 540 on 1920 by 1080 lands
            // at (960, 540).
            x = y = 0;
            if ((align & AnchorStyles.Right) == AnchorStyles.Right)
            {
                x = ScreenResolution.Width - width;
            }
            if ((align & AnchorStyles.Bottom) == AnchorStyles.Bottom)
            {
                y = ScreenResolution.Height - height;
            }
            // A Horizontal flag overrides both earlier results and centers the window on both axes
            // using integer halves. For example, 1920/2 - 960/2 gives x = 480.
            if ((align & AnchorStyles.Horizontal) == AnchorStyles.Horizontal)
            {
                x = ScreenResolution.Width/2 - width/2;
                y = ScreenResolution.Height/2 - height/2;
            }
        }

        private static bool alignConflict(AnchorStyles align)
        {
            return (align & (AnchorStyles.Left | AnchorStyles.Right)) == (AnchorStyles.Left | AnchorStyles.Right) ||
                   (align & (AnchorStyles.Top | AnchorStyles.Bottom)) == (AnchorStyles.Top | AnchorStyles.Bottom);
        }

        #endregion
    }
}
