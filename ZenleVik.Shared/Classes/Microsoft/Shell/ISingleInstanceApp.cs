namespace ZenleVik.Shared.Classes.Microsoft.Shell
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines a class which implements a Single Instance WPF application.
    /// </summary>
    public interface ISingleInstanceApp
    {
        /// <summary>
        /// Called when a duplicate instance of this application is invoked. This allows the running instance to adjust
        /// according to the parameters specified. The running instance should also bring itself into focus.
        /// </summary>
        /// <param name="args">The args.</param>
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
