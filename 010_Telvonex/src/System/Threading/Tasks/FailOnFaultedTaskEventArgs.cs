using System;
using System.Threading.Tasks;

namespace System.Threading.Tasks
{
    /// <summary>
    /// Event object created with a faulted task.
    /// </summary>
    public class FailOnFaultedTaskEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new instance of the <see cref="FailOnFaultedTaskEventArgs"/> with the faulted task.
        /// </summary>
        /// <param name="faultedTask">The task that have faulted</param>
        public FailOnFaultedTaskEventArgs(Task faultedTask)
        {
            // No null or state check is made here, so a task that has not faulted or a null
            // reference is stored as given; handlers reading its exception must allow for both.
            FaultedTask = faultedTask;
        }

        /// <summary>
        /// The faulted task. This can be used as a source for unhandled exception.
        /// </summary>
        public Task FaultedTask { get; private set; }
    }
}
