// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.Windows;

namespace Caliburn.Micro
{
    /// <summary>Runs an action on the WPF UI thread, synchronously.</summary>
    internal static class UiThread
    {
        public static void Run(Action action)
        {
            var dispatcher = Application.Current == null ? null : Application.Current.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
