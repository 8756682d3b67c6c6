/*
 * Writes log lines around remote method calls, prefixed with the name of the interface type T.
 * Info-level lines go through LogInfo, which drops them when the called method carries
 * ReduceLoggingAttribute. Warnings for failures are written directly and are never suppressed. For
 * a Task-returning call, a continuation logs cancellation, failure or completion once the task
 * ends.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace Telvonex.Remoting.Private.Common
{
    internal static class CallLogger
    {
        public static void Info<T>(MethodCall methodCall, CallContext context)
        {
            var interfaceName = typeof(T).Name;
            LogInfo($"{interfaceName} Calling: {methodCall}, {context.LocalId}<={context.RemoteId}", methodCall);
        }

        public static void Info<T>(MethodCall methodCall, RemoteUri remoteUri)
        {
            var interfaceName = typeof(T).Name;
            LogInfo(remoteUri != RemoteUri.None ? $"{interfaceName} Calling: {methodCall}, {remoteUri}" : $"{interfaceName} Calling: {methodCall}", methodCall);
        }

        public static void Warn<T>(MethodCall methodCall, Exception exception)
        {
            var interfaceName = typeof(T).Name;
            var exceptionType = exception.GetType();
            // The exact-type comparison means only OperationCanceledException itself is logged as
            // a cancellation; its subclasses fall through to the warning.
            if (exceptionType == typeof(OperationCanceledException))
            {
                LogInfo($"{interfaceName} Canceled:  {methodCall}", methodCall);
                return;
            }

            Log.Warn($"{interfaceName} Exception: {methodCall} {exceptionType};\n{exception.Message}");
        }

        /// <summary>
        /// Return values that are not a Task produce no log line. For a Task, the outcome is logged
        /// when the task finishes, not when the call returns.
        /// </summary>
        public static void Info<T>(MethodCall methodCall, object returnValue)
        {
            var typeName = typeof(T).Name;
            if (returnValue is Task task)
            {
                task.ContinueWith(t =>
                {
                    if (t.IsCanceled)
                    {
                        LogInfo($"{typeName} Canceled: {methodCall}", methodCall);
                    }
                    else if (t.IsFaulted)
                    {
                        // A faulted task wraps its error in an AggregateException, and only the
                        // first inner exception is reported.
                        var exception = t.Exception.InnerException;
                        Warn<T>(methodCall, exception);
                    }
                    else
                    {
                        LogInfo($"{typeName} Completed: {methodCall}", methodCall);
                    }
                }).CrashOnFaulted();
            }
        }

        private static void LogInfo(string logMessage, MethodCall methodCall)
        {
            if (ShouldReduceLogging(methodCall))
                return;

            Log.Info(logMessage);
        }

        private static bool ShouldReduceLogging(MethodCall methodCall)
        {
            var methodInfo = methodCall.MethodInfo;
            if (methodInfo == null)
                return false;

            // Attributes are read with inherit set to false, so only attributes declared directly
            // on this method count. A call with no MethodInfo is always logged.
            return methodInfo.GetCustomAttributes(false).Any(a => a is ReduceLoggingAttribute);
        }
    }
}
