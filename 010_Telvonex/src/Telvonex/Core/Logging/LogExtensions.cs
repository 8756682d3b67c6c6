/*
 * Extension methods that let a string log itself, as a Warn message or as a Trace format with one
 * value, by forwarding to the static Log methods. The caller info is that of whoever called the
 * extension, so the category is that caller's file and not this one.
 */
using System.Runtime.CompilerServices;
using Telvonex.Core.Contracts;

namespace Telvonex.Core.Logging
{
    /// <summary>
    /// Logs a string itself: <c>"message".Warn()</c>, <c>"format {0}".Trace(value)</c>, under the caller's file.
    /// </summary>
    public static class LogExtensions
    {
        /// <summary>
        /// The caller info is passed through unchanged, so the attributes on Log.Warn do not
        /// replace it with this file's member and path.
        /// </summary>
        public static void Warn(this string message, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            Log.Warn(message, dummy, memberName, sourceFilePath, sourceLineNumber);

        public static void Trace(this string format, object value1, DummyParameter dummy = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) =>
            Log.Trace(format, value1, dummy, memberName, sourceFilePath, sourceLineNumber);
    }
}
