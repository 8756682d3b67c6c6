using Telvonex.Core.Logging.Loggers;
using Telvonex.Core.System.Exceptions;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading.CrashOnFaulted
{
    /// <summary>
    /// Defines a collection of extension methods on <see cref="Task"/> 
    /// used to monitor a task and be notified immediately it Faults (has an exception).
    /// </summary>
    public static class CrashOnFaultedTaskExtensions
    {
        /// <summary>
        /// This Event is fired whenever a task is marked for monitoring by
        /// <see cref="CrashOnFaulted(Task, string, string, string, int)"/>
        /// </summary>
        public static event EventHandler<TaskMonitoredEventArgs> TaskMonitored;

        /// <summary>
        /// This Event is fired as soon as a task marked for monitoring by
        /// <see cref="CrashOnFaulted(Task, string, string, string, int)"/> Faults.
        /// </summary>
        public static event EventHandler<TaskFaultedEventArgs> TaskFaulted;


        /// <summary>
        /// <para>
        /// When provided, this function will be used to populate the 
        /// With the callee of the <see cref="CrashOnFaulted(Task, string, string, string, int)"/> 
        /// instance in the event that no instance of description was provided.
        /// </para>
        /// <para>
        /// A further purpose in assigning this instance is to provide contextual transparency to the call site of
        /// <see cref="CrashOnFaulted(Task, string, string, string, int)"/> while also minimizing usage of the extension.
        /// </para>
        /// </summary>
        public static Func<string> ContextDescriptionProviderFunc { set; get; }

        /// <summary>
        /// Specifies whether or not to gather the stack trace when the boundary method
        /// calls into <see cref="CrashOnFaulted(Task, string, string, string, int)"/>.
        /// </summary>
        public static bool GatherInvokerStackTrace { get; set; }


        /// <summary>
        /// Ensures that if this task faults with an exception,
        ///  the <see cref="TaskFaulted"/> event is raised
        /// </summary>
        /// <param name="task">task on which continuation is set up on fault scenario</param>
        /// <param name="contextDescription">
        /// <para>Context description for the task -- mostly used for logging</para>
        /// <para>
        /// If not supplied, this value will be dynamically obtained from the current value of static property <see cref="ContextDescriptionProviderFunc"/>
        /// </para>
        /// </param>
        /// <param name="callerMemberName">
        /// Field used to hold the value of the name of the calling member method. This field is optional. So, you can call CrashOnFaulted() without specifying .
        /// </param>
        /// <param name="sourceFilePath">
        /// Field used to hold the value of the path of the source file containing the calling method. This field is optional. So, you can call CrashOnFaulted() without specifying .
        /// </param>
        /// <param name="sourceLineNumber">
        /// Field used to hold the value of the line number in the source file at which the  method is called. This field is optional. So, you can call CrashOnFaulted() without specifying .
        /// </param>
        public static void CrashOnFaulted(this Task task,
            string contextDescription = "",
            [CallerMemberName]string callerMemberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0
        )
        {

            // obtain stack trace if applicable
            StackTrace stackTrace = null;
            // Building a StackTrace is expensive, so it is only done when the flag is set;
            // otherwise the invoker information carries a null trace.
            if (GatherInvokerStackTrace)
            {
                stackTrace = new StackTrace();
            }

            // obtain context description if applicable
            if (string.IsNullOrWhiteSpace(contextDescription) && ContextDescriptionProviderFunc != null)
            {
                // The provider is consulted only when the caller passed blank or whitespace text,
                // and it is evaluated now on the calling thread, not when the fault happens.
                contextDescription = ContextDescriptionProviderFunc();
            }

            // All caller data is captured here at registration time, so the fault report shows
            // where monitoring began rather than where the fault happened.
            var invokerInformation = new TaskInvokerInformation(
                contextDescription: contextDescription,
                callerMemberName: callerMemberName,
                sourceFilePath: sourceFilePath,
                sourceLineNumber: sourceLineNumber,
                stackTrace: stackTrace
            );

            var taskMonitoredEventArgs = new TaskMonitoredEventArgs(task, invokerInformation);
            // Handlers run synchronously on the calling thread with a null sender, because the
            // events are static.
            TaskMonitored?.Invoke(null, taskMonitoredEventArgs);

            // configure the event that fires on Task Fault
            task.ContinueWith(t =>
            {
                // On error, raise the event
                var eventArgs = new TaskFaultedEventArgs(task, invokerInformation);
                // The continuation options leave only the faulted state, so this runs only on a
                // fault. ExecuteSynchronously runs it on the thread that completes the task, so
                // slow handlers hold that thread up.
                TaskFaulted?.Invoke(null, eventArgs);
            },
                CancellationToken.None,
                TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Current
            );
        }
    }
}
