/*
 * Mutating helpers for System.Drawing.Point, which is a struct; both take the point by ref, so
 * they change the caller's variable rather than a copy.
 */
using System.Drawing;
using DrawingPoint = System.Drawing.Point;

namespace MultiControlApp.Util
{
    internal static class PointExtension
    {
        public static void Plus(this ref System.Drawing.Point a, Point b)
        {
            a.X += b.X;
            a.Y += b.Y;
        }
        public static void Set(this ref System.Drawing.Point a, int x, int y)
        {
            a.X = x;
            a.Y = y;
        }
    }
}
