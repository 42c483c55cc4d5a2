// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.Diagnostics;

namespace Caliburn.Micro
{
    /// <summary>A logger for one type; the program's DebugLogger implements it.</summary>
    public interface ILog
    {
        void Info(string format, params object[] args);
        void Warn(string format, params object[] args);
        void Error(Exception exception);
    }

    /// <summary>
    /// Where the framework gets its loggers. The start-up replaces GetLog (with DebugLogger); until
    /// then messages go to System.Diagnostics.Trace. The framework calls GetLog at the moment it
    /// logs, so a replacement made after start-up is honoured.
    /// </summary>
    public static class LogManager
    {
        public static Func<Type, ILog> GetLog = type => new TraceLog(type);

        private sealed class TraceLog : ILog
        {
            private readonly string source;

            public TraceLog(Type type)
            {
                source = type == null ? "Caliburn.Micro" : type.Name;
            }

            public void Info(string format, params object[] args)
            {
                Trace.TraceInformation("[{0}] {1}", source, Format(format, args));
            }

            public void Warn(string format, params object[] args)
            {
                Trace.TraceWarning("[{0}] {1}", source, Format(format, args));
            }

            public void Error(Exception exception)
            {
                Trace.TraceError("[{0}] {1}", source, exception);
            }

            private static string Format(string format, object[] args)
            {
                return args == null || args.Length == 0 ? format : string.Format(format, args);
            }
        }
    }
}
