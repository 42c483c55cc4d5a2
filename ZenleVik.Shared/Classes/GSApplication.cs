/*
 * Abstract WPF application that sends its Startup event to the subclass's GSApplicationStartup. It
 * also brings itself forward when SignalExternalCommandLineArgs is called: it activates the main
 * window, restores the first owned window, and maximises the main window. The arguments are never
 * read, and the method always returns true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using ZenleVik.Shared;
using ZenleVik.Shared.Classes.Microsoft.Shell;

namespace ZenleVik.Shared.Classes
{
    public abstract class GSApplication : System.Windows.Application, ISingleInstanceApp
    {
        public GSApplication()
        {
            this.Startup += new StartupEventHandler(App_Startup);
        }

        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            this.MainWindow.Activate();

            var ownedWindows = MainWindow.OwnedWindows;
            if (ownedWindows.Count > 0)
            {
                ownedWindows[0].Activate();
                ownedWindows[0].WindowState = WindowState.Normal;
            }

            this.MainWindow.WindowState = WindowState.Maximized;

            return true;
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            this.GSApplicationStartup();
        }

        protected abstract void GSApplicationStartup();
    }
}
