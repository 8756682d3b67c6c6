/*
 * Contract of a log sink: a check of whether a level is enabled, and the write of one message with
 * its caller's file, line and member.
 */
namespace Telvonex.Core.Logging.Loggers
{
    /// <summary>A sink for log lines.</summary>
    public interface ILogger
    {
        bool IsEnabledFor(LogLevel level);

        void AddLoggingEvent(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string message);
    }
}
