/*
 * Finds the first visual of an exact runtime type under a Noesis visual by depth-first, pre-order
 * search that includes the start element itself. Subclasses of the type do not match, and a null
 * element gives null.
 */
using Noesis;
using System;

namespace GALLANIX
{
    public static class VisualExtensionMethods
    {
        public static Visual GetDescendantByType(this Visual element, Type type)
        {
            if (element == null)
            {
                return null;
            }

            if (element.GetType() == type)
            {
                return element;
            }

            Visual foundElement = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                // Children that are not Visual become null here, the recursive call returns null
                // for them, and the loop moves on to the next child.
                foundElement = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(foundElement, type);
                if (foundElement != null)
                {
                    break;
                }
            }

            return foundElement;
        }
    }
}
