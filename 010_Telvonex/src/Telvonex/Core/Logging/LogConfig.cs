/*
 * Holds one process-wide logger factory that can be set only once, either as a delegate taking
 * category and object id or as one that also receives a logger id. GetLogger asks whichever
 * factory was set, and before configuration it falls back to a shared logger that reports every
 * level as disabled and discards events. The Enable helpers register the three-argument kind,
 * building console or debug-string loggers with a fixed threshold, so calling any of them twice,
 * or after a setter, throws.
 */
using Telvonex.Core.Logging.Loggers;
using System.Collections.ObjectModel;

namespace Telvonex.Core.Logging;

/*
 * PUBLIC
 */

/// <summary>
/// Provides mechanism for configuring the log functionalities of the application.
/// </summary>
public static class LogConfig
{
    /// <summary>
    /// At most one of these two fields is non-null, because both setters refuse to run once either
    /// is set.
    /// </summary>
    private static LoggerProvider? provider;
    private static LoggerProvider2? provider2;
    /// <summary>
    /// Created on first use only, then the same no-op instance is handed to every caller while no
    /// factory is configured.
    /// </summary>
    private static readonly Lazy<NullLogger> NullLoggerInstance = new(() => new NullLogger());

    /// <summary>
    /// Configures the logger provider to produce the default logger instance
    /// every time the <see cref="Logger.GetLogger(Type)" /> method is called.
    /// </summary>
    /// <param name="loggerProvider">The delegate that handles generating a logger object by type.</param>
    public static void SetLoggerProvider(LoggerProvider loggerProvider)
    {
        // Checks both fields so one kind of factory cannot replace the other; a second call throws
        // even when it passes the same delegate.
        if (provider != null || provider2 != null)
        {
            throw new InvalidOperationException($"The logger provider has already been set.");
        }

        provider = loggerProvider;
    }

    public static Func<Exception, Exception> ExceptionDecoraterFunc { get; set; } = exception => exception;

    public static void SetLoggerProvider(LoggerProvider2 loggerProvider)
    {
        if (provider != null || provider2 != null)
        {
            throw new InvalidOperationException($"The logger provider has already been set.");
        }

        provider2 = loggerProvider;
    }

    public static void EnableConsoleLogger(
        LogLevel thresholdLevel = LogLevel.Debug,
        ReadOnlyDictionary<string, LogLevel>? specifiedLogLevelForFile = null)
    {
        // The logger id passed as the first argument is discarded, and each GetLogger call builds
        // a new ConsoleLogger for its category and object id.
        SetLoggerProvider(new LoggerProvider2((_, category, objectIdText) => new ConsoleLogger(thresholdLevel, category, objectIdText, isCompact: false, specifiedLogLevelForFile)));
    }

    public static void EnableCompactConsoleLogger(LogLevel thresholdLevel = LogLevel.Debug)
    {
        // Unlike the full console logger, the compact one is given no per-file level overrides.
        SetLoggerProvider(new LoggerProvider2((_, category, objectIdText) => new ConsoleLogger(thresholdLevel, category, objectIdText, isCompact: true, null)));
    }

    public static void EnableDebugStringLogger(LogLevel thresholdLevel = LogLevel.Debug)
    {
        SetLoggerProvider(new LoggerProvider2((_, category, objectIdText) => new DebugStringLogger(thresholdLevel, category, objectIdText)));
    }

    internal static bool IsConfigured => provider != null || provider2 != null;

    internal static ILogger GetLogger(string? loggerId, string category, string? objectIdText)
    {
        // The two-argument factory is tried first; since the setters allow only one, this order
        // never chooses between two live factories.
        if (provider != null) return provider.Invoke(category, objectIdText);
        if (provider2 != null) return provider2.Invoke(loggerId, category, objectIdText);
        return NullLoggerInstance.Value;
    }

    private class NullLogger : ILogger
    {
        public bool IsEnabledFor(LogLevel level) => false;

        public void AddLoggingEvent(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string message) { }
    }
}
