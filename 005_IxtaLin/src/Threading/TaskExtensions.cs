/*
 * Lets a caller stop waiting on a task once a token is cancelled. The wait ends with
 * OperationCanceledException, and the still-pending task is handed to a cleanup callback rather
 * than cancelled here. If the task finishes first, its result or exception comes back normally.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace IxtaLin.Threading
{
    internal static class TaskExtensions
    {
        [SuppressMessage("Usage", "VSTHRD003:Avoid awaiting foreign Tasks", Justification = "Legacy code")]
        public static async Task<T> WithCancellationAsync<T>(this Task<T> task, Func<Task, Task> cleanupNotCanceledTask, CancellationToken ct)
        {
            var cancelCompletionSource = new TaskCompletionSource<bool>();
            // Cancellation completes this source, which WhenAny races against the task; disposing
            // the registration ends that link once the race is decided.
            using (ct.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), cancelCompletionSource))
            {

                if (task != await Task.WhenAny(task, cancelCompletionSource.Task))
                {
                    // The cleanup's own task is not awaited; it is passed to CrashOnFaulted with a
                    // message for the case where it faults.
                    cleanupNotCanceledTask(task).CrashOnFaulted("Cleanup function for canceled task failed.");

                    throw new OperationCanceledException(ct);
                }
            }

            return await task;
        }

        public static async Task WithCancellationAsync(this Task task, Func<Task, Task> cleanupNotCanceledTask, CancellationToken ct)
        {
            // Converts the untyped task with TaskBuilder.TypedTaskFromTask so the generic
            // overload's race and cleanup apply.
            await TaskBuilder.TypedTaskFromTask(task).WithCancellationAsync(cleanupNotCanceledTask, ct);
        }
    }
}
