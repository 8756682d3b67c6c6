using System;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Common
{
    internal static class TaskExtensions
    {
        /// <summary>.
        /// Ignore the exception within a task and free the underlying operating system resources
        /// 
        /// <see cref="http://stackoverflow.com/questions/7883052/how-do-i-handle-exceptions-from-task-whenall"/>
        /// </summary>
        /// <param name="task"></param>
        public static void IgnoreBackgroundExceptions(this Task task)
        {
            // Reading the Exception property marks the fault as observed, so the task is never
            // reported as an unobserved exception. The continuation runs only when the task
            // faulted.
            task
                .ContinueWith(c => { var ignored = c.Exception; },
                    TaskContinuationOptions.OnlyOnFaulted |
                    TaskContinuationOptions.ExecuteSynchronously)
                .FailOnFaulted();
        }
    }
}
