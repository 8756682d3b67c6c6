namespace Telvonex.Core.Logging.Loggers
{
    /// <summary>Severity of a log line, lowest first: callers compare levels with &gt;=.</summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
