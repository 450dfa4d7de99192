// Stand-in for NoesisGUI (the UI library is not available here): walking and hit testing the element tree.
// Hit testing has no layout: an element covers Width x Height at its offset (Margin + Canvas.Left/Top) in its parent;
// elements without a Width and Height are never hit themselves, but their children can be.
using System.Collections.Generic;
using System.Linq;

namespace Noesis
{
    public class HitTestResult
    {
        internal HitTestResult(Visual visualHit) { VisualHit = visualHit; }
        public Visual VisualHit { get; }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference) => (reference as Visual)?.ParentVisual;
        public static int GetChildrenCount(DependencyObject reference) => (reference as Visual)?.ChildVisuals.Count() ?? 0;
        public static DependencyObject GetChild(DependencyObject reference, int childIndex) => ((Visual)reference).ChildVisuals.ElementAt(childIndex);

        /// <summary>The topmost visible element under the point (in the reference's coordinates), searched in the reference's subtree.</summary>
        public static HitTestResult HitTest(Visual reference, Point point) => new HitTestResult(Hit(reference, point));

        private static Visual Hit(Visual element, Point point)
        {
            if (element is UIElement ui && (ui.Visibility != Visibility.Visible || !ui.IsHitTestVisible)) return null;
            foreach (var child in element.ChildVisuals.Reverse())
            {
                var hit = Hit(child, point - child.OffsetInParent);
                if (hit != null) return hit;
            }
            return element is FrameworkElement fe && !float.IsNaN(fe.Width) && !float.IsNaN(fe.Height)
                && point.X >= 0 && point.Y >= 0 && point.X <= fe.Width && point.Y <= fe.Height ? element : null;
        }

        internal static IEnumerable<Visual> Descendants(Visual root)
        {
            foreach (var child in root.ChildVisuals)
            {
                yield return child;
                foreach (var d in Descendants(child)) yield return d;
            }
        }

        internal static IEnumerable<Visual> Ancestors(Visual element)
        {
            for (var p = element.ParentVisual; p != null; p = p.ParentVisual) yield return p;
        }
    }
}
