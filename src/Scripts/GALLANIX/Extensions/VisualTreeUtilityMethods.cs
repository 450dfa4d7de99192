/*
 * Walks Noesis visual trees in two directions. Downward, it finds the first element of an exact
 * runtime type; upward, it finds the first ancestor of a type, optionally with a given Name,
 * stopping before an end element.
 */
using System;
using Noesis;

namespace GALLANIX
{
    public static class VisualTreeUtilityMethods
    {
        public static Visual GetDescendantByType(Visual element, Type type)
        {
            return GetDescendantByType(element, type, false);
        }


        /// <summary>
        /// With skipFirstElement the start element itself is not matched, but children are searched
        /// with the two-argument overload, so only the top level is skipped; e.g. searching a Grid
        /// for the Grid type then yields the first nested Grid.
        /// </summary>
        public static Visual GetDescendantByType(Visual element, Type type, bool skipFirstElement)
        {
            if (element == null)
            {
                return null;
            }

            if (element.GetType() == type && !skipFirstElement)
            {
                return element;
            }

            Visual foundElement = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                foundElement = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(foundElement, type);
                if (foundElement != null)
                {
                    break;
                }
            }

            return foundElement;
        }

        /// <summary>
        /// Tests start itself first. Because it uses "is", derived types match too. It returns null
        /// on reaching the root or end, and end itself is never tested.
        /// </summary>
        public static T GetParentOfType<T>(this DependencyObject start, DependencyObject end) where T : Visual
        {
            T typedParent = default(T);

            var parent = start;
            while (true)
            {
                if(parent == null || parent == end)
                    break;

                if(parent is T)
                {
                    typedParent = parent as T;
                    break;
                }
                else
                    parent = VisualTreeHelper.GetParent(parent);
            }
            
            return typedParent;
        }
        
        /// <summary>
        /// Same upward walk as GetParentOfType, but an element matches only if it is a T whose Name
        /// equals name.
        /// </summary>
        public static T GetParentByName<T>(this DependencyObject start, DependencyObject end, string name) where T : FrameworkElement
        {
            T typedParent = default(T);

            var parent = start;
            while (true)
            {
                if(parent == null || parent == end)
                    break;

                if(parent is T && (parent as T).Name == name)
                {
                    typedParent = parent as T;
                    break;
                }
                else
                    parent = VisualTreeHelper.GetParent(parent);
            }
            
            return typedParent;
        }
    }
}
