/*
 * Extension that hands a task to FailOnFaulted and returns without awaiting it.
 */
using System.Threading.Tasks;

namespace System.Threading.Tasks
{
    public static class RunningInBackgroundTaskExtensions
    {
        public static void RunningInBackground(this Task task)
        {
            task.FailOnFaulted();
        }
    }
}
