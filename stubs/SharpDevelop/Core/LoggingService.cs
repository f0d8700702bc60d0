// Stand-in for the shell host: its log, written to the trace listeners.

using System;
using System.Diagnostics;
using System.Globalization;

namespace ICSharpCode.Core
{
    public static class LoggingService
    {
        /// <summary>
        /// No level is filtered out here; Debug messages reach the trace listeners just as errors
        /// do.
        /// </summary>
        public static void Debug(object message)
        {
            Write("DEBUG", message);
        }

        public static void Warn(object message)
        {
            Write("WARN", message);
        }

        public static void Error(object message)
        {
            Write("ERROR", message);
        }

        private static void Write(string level, object message)
        {
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}",
                DateTime.Now, level, message));
        }
    }
}
