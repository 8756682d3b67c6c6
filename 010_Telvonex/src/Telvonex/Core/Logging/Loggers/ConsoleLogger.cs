/*
 * Writes each logging event as one line on standard output, in a compact or a full layout. Events
 * from a source file listed in the per-file table are dropped when below that file's own level.
 * Line-break placeholders that LogWrapper put into the message are turned back into real line
 * breaks before writing. Both layouts include the current StackedLogContext text.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Telvonex.Core.Logging.Private;

namespace Telvonex.Core.Logging.Loggers
{
    internal class ConsoleLogger : ILogger
    {
        private readonly LogLevel thresholdLevel;
        private readonly string objectIdText;
        private readonly string category;
        private readonly bool isCompact;
        /// <summary>
        /// Keyed by the sourceFilePath string exactly as passed in; null means no per-file
        /// filtering.
        /// </summary>
        private readonly ReadOnlyDictionary<string, LogLevel> specifiedLogLevelForFile;

        public ConsoleLogger(LogLevel thresholdLevel, string category, string objectIdText, bool isCompact = default, ReadOnlyDictionary<string, LogLevel> specifiedLogLevelForFile = default)
        {
            this.thresholdLevel = thresholdLevel;
            this.objectIdText = objectIdText;
            this.category = category;
            this.isCompact = isCompact;
            this.specifiedLogLevelForFile = specifiedLogLevelForFile;
        }

        /// <summary>
        /// This only answers the caller's question; AddLoggingEvent does not test thresholdLevel
        /// itself, and filters only by the per-file table.
        /// </summary>
        public bool IsEnabledFor(LogLevel level) => level >= this.thresholdLevel;

        public void AddLoggingEvent(LogLevel logLevel, string sourceFilePath, int sourceLineNumber, string memberName,
            string message)
        {
            // If "Net.cs" maps to Warn, an Info event from "Net.cs" is dropped here, while an
            // Error event from it, or any event from an unlisted file, goes on to be written.
            if (this.specifiedLogLevelForFile != null &&
                this.specifiedLogLevelForFile.TryGetValue(sourceFilePath, out var specifiedThreshold) &&
                logLevel < specifiedThreshold)
            {
                return;
            }

            message = RevertMessageSanitizingFromMessage(message);

            // The compact layout prints only the file name, not the full path, and omits time,
            // thread, category and object id.
            if (this.isCompact)
            {
                Console.WriteLine("{0,-5} [{1}] {2}({3}) {4} - {5}",
                    logLevel.ToText(),
                    StackedLogContext.CurrentText,
                    Path.GetFileName(sourceFilePath),
                    sourceLineNumber,
                    memberName,
                    message);
                return;
            }

            // A thread without a name is shown by its managed id, right-aligned in four
            // characters.
            var currentThread = global::System.Threading.Thread.CurrentThread;
            Console.WriteLine("{0:HH:mm:ss,fff}  {1,-5} [{2}] [{3,4}] {4}({5}), {6} {7} <{8}> - {9}",
                DateTime.Now,
                logLevel.ToText(),
                StackedLogContext.CurrentText,
                currentThread.Name ?? currentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture),
                sourceFilePath,
                sourceLineNumber,
                this.category,
                memberName,
                this.objectIdText,
                message);
        }

        //this is to revert recent messages sanitization.
        //ideally, the console logger should not have to sanitize the message further.
        private static string RevertMessageSanitizingFromMessage(string message)
            => message.Replace(LogWrapper.LineBreakReplacement, Environment.NewLine, StringComparison.Ordinal);
    }
}
