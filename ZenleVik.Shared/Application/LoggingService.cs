/*
 * Writes log messages through one shared trace source named "TraceSource". Initialise adds a text
 * file listener for Application.log under the base data path, so messages reach that file only
 * after it has been called. Each log call flushes straight away.
 */
namespace ZenleVik.Shared.Application
{
	using System;
	using System.Diagnostics;

	public class LoggingService
	{
		private static TraceSource traceSource = new TraceSource("TraceSource");
		public static void Initialise()
		{
			string logFile = IOService.GetBasePath() + @"\Application.log";
			var twTraceListener = new TextWriterTraceListener(logFile);
			traceSource.Listeners.Add(twTraceListener);
		}

		public static void LogInformation(string message)
		{
			traceSource.TraceInformation(message);
			traceSource.Flush();
		}

		public static void LogError(string message, Exception e)
		{
			// Only the outer exception and one level of inner exception are added to the message.
			message = DateTime.Now.ToLongDateString() + " - " + DateTime.Now.ToLongTimeString() + "\n" + message;

			if (e != null)
			{
				message += "\n" + e.Message + "\n StackTrace: " + e.StackTrace;

				if (e.InnerException != null)
				{
					message += "\n Inner Exception: " + e.InnerException.Message + " - " + e.InnerException.StackTrace;
				}
			}

			traceSource.TraceEvent(TraceEventType.Error, 0, message);
			traceSource.Flush();
		}
	}
}
