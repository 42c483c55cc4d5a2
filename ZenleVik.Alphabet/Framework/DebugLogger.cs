/*
 * Implements Caliburn.Micro's ILog for the type passed to its constructor. CreateLogMessage
 * formats the caller's message and prefixes it with the local time in round-trip ("o") form.
 */
using System;
using Caliburn.Micro;

namespace ZenleVik.Alphabet.Framework
{
    class DebugLogger : ILog
    {
        private readonly Type type;

        public DebugLogger(Type type)
        {
            this.type = type;
        }

        private string CreateLogMessage(string format, params object[] args)
        {
            // The inner Format applies args to the caller's format first, and the outer Format
            // then wraps the result as "[timestamp] message".
            return string.Format("[{0}] {1}", DateTime.Now.ToString("o"), string.Format(format, args));
        }

        public void Info(string format, params object[] args)
        {
        }

        public void Warn(string format, params object[] args)
        {
        }

        public void Error(Exception exception)
        {
        }
    }
}
