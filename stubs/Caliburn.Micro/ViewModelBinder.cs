// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Caliburn.Micro
{
    /// <summary>
    /// Binds a model to its view: sets the DataContext, attaches the view to the Screen (GetView,
    /// OnViewLoaded on the view's Loaded), and applies the naming conventions to the view's named
    /// elements, at bind time and again on Loaded for elements that only exist once templates apply.
    /// </summary>
    internal static class ViewModelBinder
    {
        public static void Bind(object model, UIElement view, object context)
        {
            var screen = model as Screen;
            if (screen != null)
            {
                screen.AttachView(view, context);
            }

            var element = view as FrameworkElement;
            if (element == null)
            {
                return;
            }

            element.DataContext = model;
            Conventions.Apply(model, element);

            RoutedEventHandler onLoaded = null;
            onLoaded = (sender, e) =>
            {
                element.Loaded -= onLoaded;
                Loaded(model, element, screen, context);
            };
            element.Loaded += onLoaded;
        }

        private static void Loaded(object model, FrameworkElement element, Screen screen, object context)
        {
            Conventions.Apply(model, element);

            // A screen closed (or given another view) before this one loaded isn't told.
            if (screen != null && ReferenceEquals(screen.GetView(context), element))
            {
                screen.ViewLoaded(element);
            }
        }
    }

    /// <summary>
    /// The conventions the views rely on. A named ButtonBase calls the model's parameterless method
    /// of that name on Click, enabled by a bool Can&lt;Name&gt; property when there is one. A named
    /// ContentControl shows the model's property of that name through its own located and bound
    /// view (View.Model).
    /// </summary>
    internal static class Conventions
    {
        private static readonly DependencyProperty AppliedForProperty =
            DependencyProperty.RegisterAttached("AppliedFor", typeof(object), typeof(Conventions), new PropertyMetadata(null));

        public static void Apply(object model, FrameworkElement root)
        {
            foreach (var element in NamedElements(root, model).ToList())
            {
                if (ReferenceEquals(element.GetValue(AppliedForProperty), model))
                {
                    continue;
                }

                var button = element as ButtonBase;
                var content = element as ContentControl;
                var applied = button != null ? ApplyButton(model, button)
                    : content != null && ApplyContent(model, content);
                if (applied)
                {
                    element.SetValue(AppliedForProperty, model);
                }
            }
        }

        /// <summary>
        /// Named elements below the root whose DataContext is the model: the walk stops at elements
        /// with another DataContext (nested views, item templates). Parts of control templates are
        /// walked through but never returned.
        /// </summary>
        private static IEnumerable<FrameworkElement> NamedElements(FrameworkElement root, object model)
        {
            var visited = new HashSet<DependencyObject> { root };
            var pending = new Stack<DependencyObject>(Children(root));
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                if (!visited.Add(current))
                {
                    continue;
                }

                var element = current as FrameworkElement;
                var contentElement = current as FrameworkContentElement;
                var dataContext = element != null ? element.DataContext
                    : contentElement != null ? contentElement.DataContext : model;
                if (!ReferenceEquals(dataContext, model))
                {
                    continue;
                }

                if (element != null && !string.IsNullOrEmpty(element.Name) && element.TemplatedParent == null)
                {
                    yield return element;
                }

                foreach (var child in Children(current))
                {
                    pending.Push(child);
                }
            }
        }

        private static IEnumerable<DependencyObject> Children(DependencyObject parent)
        {
            var children = LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>().ToList();
            if (parent is Visual || parent is Visual3D)
            {
                var count = VisualTreeHelper.GetChildrenCount(parent);
                for (var i = 0; i < count; i++)
                {
                    children.Add(VisualTreeHelper.GetChild(parent, i));
                }
            }

            return children;
        }

        private static bool ApplyButton(object model, ButtonBase button)
        {
            var method = ActionInvoker.FindMethod(model.GetType(), button.Name, 0);
            if (method == null)
            {
                return false;
            }

            var guard = ActionInvoker.FindProperty(model.GetType(), "Can" + button.Name);
            if (guard != null && guard.PropertyType == typeof(bool) && guard.CanRead
                && !BindingOperations.IsDataBound(button, UIElement.IsEnabledProperty))
            {
                // The binding listens to the model's PropertyChanged, so the guard stays current.
                button.SetBinding(UIElement.IsEnabledProperty, new Binding(guard.Name) { Source = model, Mode = BindingMode.OneWay });
            }

            button.Click += (sender, e) => ActionInvoker.Invoke(model, method, new object[0]);
            return true;
        }

        private static bool ApplyContent(object model, ContentControl control)
        {
            var property = ActionInvoker.FindProperty(model.GetType(), control.Name);
            if (property == null || !property.CanRead
                || control.ReadLocalValue(ContentControl.ContentProperty) != DependencyProperty.UnsetValue
                || BindingOperations.IsDataBound(control, ContentControl.ContentProperty))
            {
                return false;
            }

            control.SetBinding(View.ModelProperty, new Binding(property.Name) { Source = model, Mode = BindingMode.OneWay });
            return true;
        }
    }
}
