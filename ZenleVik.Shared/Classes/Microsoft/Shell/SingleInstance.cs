namespace ZenleVik.Shared.Classes.Microsoft.Shell
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Pipes;
    using System.Threading;
    using System.Windows;

    /// <summary>
    /// Keeps one instance of the application running: a later start hands its command line to the
    /// first instance over a named pipe and then exits.
    /// </summary>
    public static class SingleInstance
    {
        private static Mutex singleInstanceMutex;

        /// <summary>
        /// True for the first instance, which then listens for later starts; a later start passes
        /// its arguments on and gets false.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            string applicationIdentifier = uniqueName + Environment.UserName;
            bool firstInstance;
            singleInstanceMutex = new Mutex(true, applicationIdentifier, out firstInstance);

            if (firstInstance)
            {
                new Thread(() => ListenForLaterInstances(applicationIdentifier)) { IsBackground = true }.Start();
            }
            else
            {
                SignalFirstInstance(applicationIdentifier, NativeMethods.CommandLineToArgvW(Environment.CommandLine));
            }

            return firstInstance;
        }

        private static void SignalFirstInstance(string pipeName, string[] args)
        {
            using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
            {
                client.Connect(5000);
                using (var writer = new StreamWriter(client))
                {
                    foreach (var arg in args)
                    {
                        writer.WriteLine(arg);
                    }
                }
            }
        }

        private static void ListenForLaterInstances(string pipeName)
        {
            while (true)
            {
                var args = new List<string>();
                using (var server = new NamedPipeServerStream(pipeName, PipeDirection.In))
                {
                    server.WaitForConnection();
                    using (var reader = new StreamReader(server))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            args.Add(line);
                        }
                    }
                }

                // The running instance reacts on its own UI thread.
                var application = Application.Current;
                if (application != null)
                {
                    application.Dispatcher.BeginInvoke(new Action(() => ((ISingleInstanceApp)application).SignalExternalCommandLineArgs(args)));
                }
            }
        }
    }
}
