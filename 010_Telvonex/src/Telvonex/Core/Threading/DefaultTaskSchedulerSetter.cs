using System;
using System.Reflection;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    public static class DefaultTaskSchedulerSetter
    {
        /// <summary>
        /// Captured when the class is first used, so it holds the runtime scheduler only if that
        /// happens before any Set call.
        /// </summary>
        private static readonly TaskScheduler DefaultTaskScheduler = TaskScheduler.Default;

        /// <summary>
        /// Gets the default task scheduler, this must be when you make the meethod
        /// call that changes the default task scheduler.
        /// </summary>
        public static TaskScheduler DefaultScheduler => DefaultTaskScheduler;

        /// <summary>
        /// Gets the current default task scheduler, this method must always be
        /// caled to get a current task scheduler.
        /// </summary>
        public static TaskScheduler CurrentScheduler => TaskScheduler.Default;

        /// <summary>
        /// Sets the default new task scheduler, you must first store the current
        /// task scheduler before changing it to a new task scheduler.
        /// </summary>
        /// <param name="taskScheduler">TaskScheduler that must be a new value, that
        /// is not the same as the current default task scheduler.</param>
        public static void Set(TaskScheduler taskScheduler)
        {
            // Overwrites a private runtime field by reflection; this affects every use of
            // TaskScheduler.Default in the process.
            var field = typeof(TaskScheduler).GetField("s_defaultTaskScheduler", BindingFlags.Static | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(null, taskScheduler);
            }
            else
            {
                // Thrown when the field cannot be found; the current default scheduler is then
                // left unchanged.
                throw new InvalidOperationException("Failed to set default Task Scheduler, could not get a reference to the private s_defaultTaskScheduler, in order to set the default task scheduler.");
            }
        }
    }
}
