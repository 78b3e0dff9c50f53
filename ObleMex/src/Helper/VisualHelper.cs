/*
 * Extension methods that search the visual tree, either downward for the first descendant of a
 * type or upward from an element for the nearest ancestor of a type. Both return null when no
 * match is found.
 */
using System.Windows;
using System.Windows.Media;

namespace ObleMex.Helper
{
    public static class VisualHelper
    {
        /// <summary>
        /// 부모에서 자식 타입 찾기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static T GetVisualChild<T>(this Visual parent) where T : Visual
        {
            T child = default(T);

            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            // The search is depth-first: each child is tested, then searched recursively before
            // its next sibling, so a deeper match under an earlier child wins over a later direct
            // child.
            for (var i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }

                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// 자식에서 부모 타입 찾기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static T FindVisualParent<T>(this UIElement element) where T : UIElement
        {
            // The element itself is tested first, and the walk stops when a parent is null or is
            // not a UIElement.
            while (element != null)
            {
                if (element is T t)
                    return t;
                element = VisualTreeHelper.GetParent(element) as UIElement;
            }

            return null;
        }
    }
}
