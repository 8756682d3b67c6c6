namespace Telvonex.Core.Logging.Loggers
{
    /// <summary>Gives the logger for a logger id, a category and the text that identifies the logging object.</summary>
    public delegate ILogger LoggerProvider2(string loggerId, string category, string objectIdText);
}
