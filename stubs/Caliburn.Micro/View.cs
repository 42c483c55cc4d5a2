// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    /// <summary>
    /// cal:View.Model="{Binding X}" on a ContentControl (or ContentPresenter / Decorator) shows X
    /// through X's own located view, bound to X. The ContentControl naming convention uses the same
    /// hosting.
    /// </summary>
    public static class View
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.RegisterAttached("Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        public static object GetModel(DependencyObject d)
        {
            return d.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject d, object value)
        {
            d.SetValue(ModelProperty, value);
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (ReferenceEquals(e.OldValue, e.NewValue))
            {
                return;
            }

            UIElement view = null;
            if (e.NewValue != null)
            {
                view = ViewLocator.LocateForModel(e.NewValue, null);
                if (view is Window)
                {
                    LogManager.GetLog(typeof(View)).Warn("The view of {0} is a Window and can't be shown inside {1}.", e.NewValue.GetType().FullName, d.GetType().Name);
                    view = null;
                }

                if (view == null)
                {
                    view = ViewLocator.MissingView(e.NewValue);
                }
                else
                {
                    ViewModelBinder.Bind(e.NewValue, view, null);
                }
            }

            SetContent(d, view);
        }

        private static void SetContent(DependencyObject host, UIElement view)
        {
            var contentControl = host as ContentControl;
            var presenter = host as ContentPresenter;
            var decorator = host as Decorator;
            if (contentControl != null)
            {
                contentControl.Content = view;
            }
            else if (presenter != null)
            {
                presenter.Content = view;
            }
            else if (decorator != null)
            {
                decorator.Child = view;
            }
            else
            {
                LogManager.GetLog(typeof(View)).Warn("View.Model can't show a view inside a {0}.", host.GetType().Name);
            }
        }
    }
}
