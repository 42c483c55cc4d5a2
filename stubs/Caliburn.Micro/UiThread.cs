// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Caliburn.Micro
{
    /// <summary>
    /// Runs an action on the WPF UI thread, synchronously, when a WPF Application exists; otherwise
    /// (no Application, or no WPF at all as in the tests under Mono) runs it directly. This class
    /// names no WPF type itself: WpfDispatch does, and its methods are only compiled when called,
    /// after a one-time probe has shown PresentationFramework can be loaded.
    /// </summary>
    internal static class UiThread
    {
        private static int wpfState; // 0 not probed yet, 1 present, -1 absent

        public static void Run(Action action)
        {
            if (WpfPresent() && WpfDispatch.TryRun(action))
            {
                return;
            }

            action();
        }

        private static bool WpfPresent()
        {
            if (wpfState == 0)
            {
                try
                {
                    WpfDispatch.Probe();
                    wpfState = 1;
                }
                catch (Exception)
                {
                    // The probe runs no caller code: any failure means WPF can't be loaded here.
                    wpfState = -1;
                }
            }

            return wpfState > 0;
        }
    }

    internal static class WpfDispatch
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Probe()
        {
            GC.KeepAlive(Application.Current);
        }

        /// <summary>False when there is no Application (or its dispatcher has shut down).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryRun(Action action)
        {
            var application = Application.Current;
            var dispatcher = application == null ? null : application.Dispatcher;
            if (dispatcher == null || dispatcher.HasShutdownStarted)
            {
                return false;
            }

            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }

            return true;
        }
    }
}
