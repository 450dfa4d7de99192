using Noesis;

namespace GALLANIX
{
    public static class NoesisHelper
    {
        /// <summary>The distance between two points.</summary>
        public static float Norm(Point p1, Point p2)
        {
            return (float)System.Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>Whether a point in the element's own coordinates lies within its actual size.</summary>
        public static bool IsRelativePointInside(this FrameworkElement element, Point point)
        {
            return point.X >= 0 && point.Y >= 0 && point.X <= element.ActualWidth && point.Y <= element.ActualHeight;
        }
    }
}
