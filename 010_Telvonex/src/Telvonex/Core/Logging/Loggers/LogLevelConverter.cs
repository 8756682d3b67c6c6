/*
 * Maps each log level to the fixed upper-case label the loggers print.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.Core.Logging.Loggers
{
    internal static class LogLevelConverter
    {
        public static string ToText(this LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Fatal:
                    return "FATAL";
                case LogLevel.Error:
                    return "ERROR";
                case LogLevel.Warn:
                    return "WARN";
                case LogLevel.Info:
                    return "INFO";
                case LogLevel.Debug:
                    return "DEBUG";
                case LogLevel.Trace:
                    return "TRACE";
                default:
                    // An unlisted value, such as a number cast to LogLevel, is logged through the
                    // Asserter and then thrown.
                    throw Asserter.FailException("Unsupported log level.");
            }
        }
    }
}
