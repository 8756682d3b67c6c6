/*
 * Writes log lines about remote method calls, each labelled with the name of type argument T. A
 * line is written when a call starts, showing either the call context's local and remote ids or a
 * remote URI, and another when a returned task finishes. Info lines go through LogInfo, which
 * drops them when the called method carries ReduceLoggingAttribute. Warnings for faults are always
 * written.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Core.Logging;
using System.Linq;

namespace Telvonex.Remoting.Connection.Common
{
	internal static class CallLogger
	{

		public static void Info<T>(MethodCall methodCall, CallContext context)
		{
			string name = typeof (T).Name;
			LogInfo($"{name} Calling: {methodCall}, {context.LocalId}<={context.RemoteId}", methodCall);
		}

		public static void Info<T>(MethodCall methodCall, RemoteUri remoteUri)
		{
			string name = typeof(T).Name;
		    string text = (remoteUri == RemoteUri.None) ? $"{name} Calling: {methodCall}" : $"{name} Calling: {methodCall}, {remoteUri}";
			LogInfo(text, methodCall);
		}

		public static void Warn<T>(MethodCall methodCall, Exception exception)
		{
			string name = typeof(T).Name;
			Type exceptionType = exception.GetType();
			// Only an exact OperationCanceledException counts as a cancel; a derived type such as
			// TaskCanceledException is logged as a warning.
			if (exceptionType == typeof(OperationCanceledException))
			{
				LogInfo($"{name} Canceled:  {methodCall}", methodCall);
			}
			else
			{
				Log.Warn($"{name} Exception: {methodCall} {exceptionType};\n{exception.Message}");
			}
		}

		public static void Info<T>(MethodCall methodCall, object returnValue)
		{
			var name = typeof (T).Name;

			var task = returnValue as System.Threading.Tasks.Task;

			// A return value that is not a task logs nothing; for a task, the outcome is logged
			// after it finishes.
			task?.ContinueWith(t =>
			{
				if (t.IsCanceled)
					LogInfo($"{name} Canceled: {methodCall}", methodCall);
				else if (t.IsFaulted)
				{
					Exception exception = t.Exception.InnerException;
					Warn<T>(methodCall, exception);
				}
				else
					LogInfo($"{name} Completed: {methodCall}", methodCall);
			}).FailOnFaulted();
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
            // A call with no MethodInfo is never quietened.
            if (null == methodInfo)
                return false;
            
            return methodInfo.GetCustomAttributes(false).Any(a => a is ReduceLoggingAttribute);
        }
	}
}
