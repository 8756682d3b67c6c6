using System;
using System.Threading.Tasks;

namespace System.Threading.Tasks
{
    /// <summary>
    /// Event data containing a single task.
    /// </summary>
    public class TaskEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskEventArgs" /> class.
        /// </summary>
        /// <param name="task">The task to store in this instance.</param>
        public TaskEventArgs(Task task)
        {
            // The reference is stored as passed, with no null check, and the property has no
            // setter, so handlers always see the task given at construction.
            this.Task = task;
        }

        /// <summary>
        /// Gets the task stored in this instance.
        /// </summary>
        public Task Task { get; }
    }
}
