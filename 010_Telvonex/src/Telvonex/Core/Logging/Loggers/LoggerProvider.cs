namespace Telvonex.Core.Logging.Loggers
{
    /// <summary>Gives the logger for a category and the text that identifies the logging object.</summary>
    public delegate ILogger LoggerProvider(string category, string objectIdText);
}
