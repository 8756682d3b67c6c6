using System;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading.CrashOnFaulted
{
    /// <summary>
    /// Defines parameters available as context to <see cref="CrashOnFaultedTaskExtensions.TaskMonitored"/> 
    /// event subscribers 
    /// </summary>
    public class TaskMonitoredEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="TaskMonitoredEventArgs"/>
        /// </summary>
        /// <param name="task"></param>
        /// <param name="taskInvokerInformation"></param>
        public TaskMonitoredEventArgs(Task task, TaskInvokerInformation taskInvokerInformation)
        {
            // Holds the same invoker information object that the later fault event gets, so
            // subscribers can match the two events by reference.
            Task = task;
            TaskInvokerInformation = taskInvokerInformation;
        }

        /// <summary>
        /// Task that is being monitored.
        /// </summary>
        public Task Task { get; }

        /// <summary>
        /// Information about the context that initiated a task marked by 
        /// <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted">CrashOnFaulted</see>
        /// </summary>
        public TaskInvokerInformation TaskInvokerInformation { get; }

    }
}
