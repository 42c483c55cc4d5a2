// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    /// <summary>
    /// The ContentControl naming convention binds View.Model to the model's property: the
    /// ContentControl shows that property's value through its own located view, bound to it.
    /// </summary>
    public static class View
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.RegisterAttached("Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (ReferenceEquals(e.OldValue, e.NewValue))
            {
                return;
            }

            UIElement view = null;
            if (e.NewValue != null)
            {
                view = ViewLocator.LocateForModel(e.NewValue);
                if (view == null)
                {
                    view = ViewLocator.MissingView(e.NewValue);
                }
                else
                {
                    ViewModelBinder.Bind(e.NewValue, view, null);
                }
            }

            ((ContentControl)d).Content = view;
        }
    }
}
