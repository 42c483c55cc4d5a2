// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        /// <summary>Shows the model's view modally; returns the window's DialogResult.</summary>
        bool? ShowDialog(object rootModel);

        /// <summary>Shows the model's view in a window without waiting (the shell at start-up).</summary>
        void ShowWindow(object rootModel);
    }

    /// <summary>
    /// Shows a model in its located view, which is a Window. The model is bound to the view,
    /// activated before the window shows, and deactivated and closed when the window closes. The
    /// window's Title is bound to the model's DisplayName when the view sets none.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        public virtual bool? ShowDialog(object rootModel)
        {
            var window = CreateWindow(rootModel, true);
            return window.ShowDialog();
        }

        public virtual void ShowWindow(object rootModel)
        {
            CreateWindow(rootModel, false).Show();
        }

        /// <summary>Screen.TryClose: a dialog closes with the result, any other window just closes.</summary>
        internal static void CloseHost(object host, bool isDialog, bool? dialogResult)
        {
            var window = (Window)host;
            if (isDialog && dialogResult.HasValue)
            {
                window.DialogResult = dialogResult; // closes the dialog
            }
            else
            {
                window.Close();
            }
        }

        protected virtual Window CreateWindow(object rootModel, bool isDialog)
        {
            if (rootModel == null)
            {
                throw new ArgumentNullException("rootModel");
            }

            var window = (Window)ViewLocator.LocateForModel(rootModel);
            ViewModelBinder.Bind(rootModel, window, null);

            if (string.IsNullOrEmpty(window.Title) && !BindingOperations.IsDataBound(window, Window.TitleProperty)
                && ActionInvoker.FindProperty(rootModel.GetType(), "DisplayName") != null)
            {
                window.SetBinding(Window.TitleProperty, new Binding("DisplayName") { Source = rootModel, Mode = BindingMode.OneWay });
            }

            if (isDialog)
            {
                var owner = ActiveWindow();
                if (owner != null && !ReferenceEquals(owner, window))
                {
                    window.Owner = owner;
                }
            }

            var screen = rootModel as Screen;
            if (screen != null)
            {
                screen.HostWindow = window;
                screen.HostIsDialog = isDialog;
                window.Closed += (sender, e) =>
                {
                    if (ReferenceEquals(screen.HostWindow, window))
                    {
                        screen.HostWindow = null;
                        screen.HostIsDialog = false;
                    }

                    screen.Deactivate(true);
                };
                screen.Activate();
            }

            return window;
        }

        private static Window ActiveWindow()
        {
            var application = Application.Current;
            if (application == null)
            {
                return null;
            }

            var windows = application.Windows.OfType<Window>().ToList();
            return windows.FirstOrDefault(x => x.IsActive)
                ?? (application.MainWindow != null && application.MainWindow.IsVisible ? application.MainWindow : null);
        }
    }
}
