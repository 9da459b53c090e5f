/*
 * Finds the first visual descendant of a requested type by walking the WPF visual tree.
 */
using System.Windows;
using System.Windows.Media;

namespace talnenia.Infrastructure.Utils
{
    public static class Extensions
    {
        /// <summary>
        /// Returns a child of the specified object. Call this overload if the return value is a framework element.
        /// </summary>
        /// <typeparam name="T">The type of the return value.</typeparam>
        /// <param name="depObj">The parent object to search for the child object.</param>
        /// <returns>Typed child if successful; null, otherwise.</returns>
        public static T GetChildOfType<T>(this DependencyObject depObj)
            where T : DependencyObject
        {
            if (depObj == null)
                return null;

            // Depth-first: a child that does not match has its own subtree searched before the
            // next sibling, so a deep match under an earlier child wins over a direct later child.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = (child as T) ?? GetChildOfType<T>(child);

                if (result != null)
                    return result;
            }

            // Null when nothing matches or the element has no visual children, as before its
            // template is applied.
            return null;
        }
    }
}
