using System.Windows;
using System.Windows.Media;

namespace TORMENEX.Utils
{
    /// <summary>
    /// Walks the visual tree.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// The element itself or its nearest ancestor of type T; null if none.
        /// </summary>
        public static T FindAncestor<T>(this DependencyObject current) where T : DependencyObject
        {
            while (current != null)
            {
                if (current is T found)
                {
                    return found;
                }
                // VisualTreeHelper.GetParent accepts only Visual and Visual3D. Other elements,
                // such as text content, climb through their logical parent.
                current = current is Visual || current is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(current)
                    : LogicalTreeHelper.GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// The first descendant of type T, depth first; null if none.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            // Only visual children are searched, and the parent itself is never tested. A child is
            // tested before its own descendants, and those before its next sibling.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? FindChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
