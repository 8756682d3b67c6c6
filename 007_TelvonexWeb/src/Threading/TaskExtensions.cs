/*
 * Lets a caller stop waiting for a task when a token is cancelled, without cancelling the task
 * itself: the token's registration completes a helper task, and Task.WhenAny picks whichever
 * finishes first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Telvonex.Web.Threading
{
    public static class TaskExtensions
    {
        public static async Task<T> WithCancellation<T>(this Task<T> task, Func<Task, Task> cleanupNotCanceledTask,
            CancellationToken ct)
        {
            var cancelTask = new TaskCompletionSource<bool>();
            using (ct.Register(source => ((TaskCompletionSource<bool>) source).TrySetResult(true), cancelTask))
            {
                var firstTaskFinished = await Task.WhenAny(task, cancelTask.Task);
                if (firstTaskFinished != task)
                {
                    // The abandoned task goes to the cleanup callback, whose returned task is not
                    // awaited here.
                    cleanupNotCanceledTask(task).CrashOnFaulted();
                    throw new OperationCanceledException(ct);
                }
            }

            return await task;
        }
    }
}
