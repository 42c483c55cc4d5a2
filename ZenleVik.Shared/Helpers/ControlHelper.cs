/*
 * Walks the WPF visual tree depth first, looking at each child before that child's descendants and
 * then moving to the next sibling. FindChild returns the first element of a type, optionally
 * matched by Name, and returns null when none is found. GetVisualChild returns the first
 * descendant of a type. GetItemsPanel uses GetVisualChild to reach an ItemsControl's presenter and
 * returns that presenter's first child as a Panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenleVik.Shared.Helpers
{
    public class ControlHelper
    {
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
                return default(T);

            T foundChild = default(T);

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                T typedChild = child as T;
                // A child of another type is not a match, but its subtree is still searched.
                if (typedChild == null)
                {
                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != null)
                        break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }

                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != null)
                        break;
                }
                else
                {
                    // With no name given, the first child of type T is returned.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }

        public static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            int visualCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < visualCount; i++)
            {
                var visual = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = visual as T;
                if (child == null)
                    child = GetVisualChild<T>(visual);

                if (child != null)
                    break;
            }

            return child;
        }

        public static Panel GetItemsPanel(DependencyObject itemsControl)
        {
            // The control's template must already have produced an ItemsPresenter in the visual
            // tree.
            var itemsPresenter = GetVisualChild<ItemsPresenter>(itemsControl);
            // The panel is the presenter's first visual child; a non-Panel child gives null.
            return VisualTreeHelper.GetChild(itemsPresenter, 0) as Panel;
        }
    }
}
