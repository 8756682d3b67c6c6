using System;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading.CrashOnFaulted
{
    /// <summary>
    /// Defines parameters available as context to <see cref="CrashOnFaultedTaskExtensions.TaskFaulted"/> 
    /// event subscribers 
    /// </summary>
    public class TaskFaultedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="TaskFaultedEventArgs"/>
        /// </summary>
        /// <param name="faultedTask"></param>
        /// <param name="taskInvokerInformation"></param>
        public TaskFaultedEventArgs(Task faultedTask, TaskInvokerInformation taskInvokerInformation)
        {
            // Only holds references; the fault details are read later from FaultedTask.Exception.
            FaultedTask = faultedTask;
            TaskInvokerInformation = taskInvokerInformation;
        }

        /// <summary>
        /// Task that Faulted.
        /// </summary>
        public Task FaultedTask { get; }

        /// <summary>
        /// Information about the context that initiated a task marked by 
        /// <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted">CrashOnFaulted</see>
        /// </summary>
        public TaskInvokerInformation TaskInvokerInformation { get; }
    }
}
