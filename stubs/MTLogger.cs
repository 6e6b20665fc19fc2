// Stand-in for the outside logging library PRIRONOR.Framework.LogManager, which no registry
// serves: only the members this project calls. Each call writes one line to standard error.
using System;

namespace PRIRONOR.Framework.LogManager
{
    public enum LogLevel
    {
        LOG_LEVEL_DEBUG,
        LOG_LEVEL_ERROR
    }

    public static class MTLogger
    {
        public static void WriteLog(string message, LogLevel logLevel)
        {
            WriteLog(message, null, logLevel);
        }

        public static void WriteLog(string message, Exception exception, LogLevel logLevel)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + logLevel + " " + message
                + (exception == null ? "" : " " + exception));
        }
    }
}
