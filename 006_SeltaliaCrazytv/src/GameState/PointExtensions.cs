/*
 * Integer arithmetic on System.Drawing.Point values as extension methods; each returns a new Point
 * and leaves the argument unchanged, since Point is a struct.
 */
using System.Drawing;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Cell arithmetic on floor positions.
    /// </summary>
    public static class PointExtensions
    {
        public static Point Add(this Point point, int x, int y)
        {
            return new Point(point.X + x, point.Y + y);
        }

        public static Point Add(this Point point, Point offset)
        {
            return new Point(point.X + offset.X, point.Y + offset.Y);
        }

        public static Point Subtract(this Point point, Point offset)
        {
            return new Point(point.X - offset.X, point.Y - offset.Y);
        }
    }
}
