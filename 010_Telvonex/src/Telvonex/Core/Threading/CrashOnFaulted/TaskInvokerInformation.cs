using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Loggers;
using System;
using System.Diagnostics;

namespace Telvonex.Core.Threading.CrashOnFaulted
{
    /// <summary>
    /// Models information about the invoking context of a task which is marked by 
    /// <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted">CrashOnFaulted</see>
    /// </summary>
    public class TaskInvokerInformation
    {

        public TaskInvokerInformation(string contextDescription, string callerMemberName,
            string sourceFilePath, int sourceLineNumber, StackTrace stackTrace)
        {
            // Every value is taken once at construction, which happens in CrashOnFaulted, so this
            // object describes the registering call site.
            ContextDescription = contextDescription;
            CallerMemberName = callerMemberName;
            SourceFilePath = sourceFilePath;
            SourceLineNumber = sourceLineNumber;
            StackTrace = stackTrace;
            // Uses local time, not UTC, so values compared across machines or time zones may not
            // line up.
            InvokedAt = DateTime.Now;
            InvokingThreadId = Environment.CurrentManagedThreadId;
            // Saves the log context text as it is at registration, so later changes on the thread
            // do not show up in the fault report.
            LogContext = StackedLogContext.CurrentText;
        }

        /// <summary>
        /// Context description for the task (mostly used for logging).
        /// </summary>
        public string ContextDescription { get; }

        /// <summary>
        /// Timestamp of the time that the boundary method attaches the task faulted notification callback.
        /// </summary>
        public DateTime InvokedAt { get; }

        /// <summary>
        /// <see cref="StackedLogContext.CurrentText"/> of the boundary method at time that the 
        /// <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task, string, string, string, int)"/> task 
        /// extension is called immediately it sets up the task faulted continuation.
        /// </summary>
        public string LogContext { get; }

        /// <summary>
        /// <para>
        /// Name of the method or field that invokes or initializes <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task, string, string, string, int)"/>.
        /// </para>
        /// <para>
        /// In other words, the method that attaches a task faulted notification callback to the task.
        /// </para>
        /// </summary>
        public string CallerMemberName { get; }

        /// <summary>
        /// Full Path of the source file that contains the caller method or field that invokes or initializes <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task, string, string, string, int)"/>.
        /// </summary>
        public string SourceFilePath { get; }

        /// <summary>
        /// Line number in the source file at which the methodthat invokes or initializes <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task, string, string, string, int)"/>. 
        /// </summary>
        public int SourceLineNumber { get; }

        /// <summary>
        /// A stack trace of the boundary method that attaches the task faulted notification callback to the task.
        /// This value maybe null, depending on the scenario that attaches the notification callback.
        /// </summary>
        public StackTrace StackTrace { get; }

        /// <summary>
        /// Id (obtained from accessing <see cref="Environment.CurrentManagedThreadId"/>) of the thread of the boundary method 
        /// that attached the task faulted notification callback to the task.
        /// </summary>
        public int InvokingThreadId { get; }
    }
}
