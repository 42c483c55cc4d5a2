/*
 * Starts the program. A second start by the same user hands its arguments to the first and exits;
 * the first sets up the module and shows the shell maximised.
 */
using System.Windows;
using Caliburn.Micro;
using ZenleVik.Alphabet.Data;
using ZenleVik.Alphabet.ViewModels;
using ZenleVik.Shared.Classes.Microsoft.Shell;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet
{
    /// <summary>
    /// The program: one instance, set up by AlphabetModule, showing the shell maximised.
    /// </summary>
    public partial class App
    {
        protected override void GSApplicationStartup()
        {
            if (!SingleInstance.InitializeAsFirstInstance("ZenleVik.Alphabet"))
            {
                this.Shutdown();
                return;
            }

            // Repository cleanup runs whenever the program exits from here on.
            this.Exit += (sender, e) => RepositoryBase.CleanUp();

            AlphabetModule.Initialise();

            // IoC lookups work only after Initialise builds the container.
            IoC.GetInstance<IWindowManager>().ShowWindow(IoC.GetInstance<AppViewModel>());
            this.MainWindow.WindowState = WindowState.Maximized;
        }
    }
}
