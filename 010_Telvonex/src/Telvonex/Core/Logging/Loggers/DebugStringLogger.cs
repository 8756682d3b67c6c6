/*
 * Sends each logging event, formatted as one line, to an attached debugger through Debugger.Log.
 * The line starts with the entry assembly's name, then the level, log context, thread, source
 * location, category, member, object id and message.
 */
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;

namespace Telvonex.Core.Logging.Loggers
{
    /// <summary>
    /// This is a logger which uses <see cref="Debugger.Log"/> for output, writing to an attached debugger.
    /// </summary>
    internal class DebugStringLogger : ILogger
    {
        private readonly LogLevel thresholdLevel;
        private readonly string objectIdText;
        private readonly string category;

        public DebugStringLogger(LogLevel thresholdLevel, string category, string objectIdText)
        {
            this.thresholdLevel = thresholdLevel;
            this.objectIdText = objectIdText;
            this.category = category;
        }

        /// <summary>
        /// AddLoggingEvent does not check this threshold, so filtering depends on callers asking
        /// here first.
        /// </summary>
        public bool IsEnabledFor(LogLevel level) => level >= this.thresholdLevel;

        public void AddLoggingEvent(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName, string message)
        {
            // GetEntryAssembly can return null, for example when called from unmanaged code, so an
            // empty name is written then.
            var thisExecutionAssembly = Assembly.GetEntryAssembly();
            var currentThread = Thread.CurrentThread;
            var finalMessage = string.Format(
                CultureInfo.InvariantCulture,
                "[{0}] {1,-5} [{2}] [{3,4}] {4}({5}), {6} {7} <{8}> - {9}",
                thisExecutionAssembly == null ? "" : thisExecutionAssembly.GetName().Name,
                logLevel.ToText(),
                StackedLogContext.CurrentText,
                currentThread.Name ?? currentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture),
                sourceFilePath,
                sourceLineNumber,
                this.category,
                memberName,
                this.objectIdText,
                message);
            // Level 0 and the default category are passed; the text reaches only a debugger or
            // listener attached to the process.
            Debugger.Log(0, Debugger.DefaultCategory, finalMessage);
        }
    }
}
