/*
 * Lets a caller stop waiting on a task when a cancellation token fires, without stopping the task
 * itself. Each overload races the task against a TaskCompletionSource that the token's callback
 * completes. If the token wins, the abandoned task is passed to a cleanup delegate or to
 * IgnoreErrors, and OperationCanceledException is thrown. Otherwise the task's result or exception
 * is returned.
 */
using System.Threading.Tasks;
using System.Threading;
using System;

namespace Telvonex.RemoteAccess.Common
{
    internal static class TaskExtensions
    {
        /// <summary>
        /// The cleanup delegate receives the abandoned task, which may still be running; the task
        /// it returns is not awaited.
        /// </summary>
        public static async Task<T> WithCancellationAsync<T>(this Task<T> task, Func<Task, Task> cleanup, CancellationToken ct)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();

            // The registration is disposed when the block exits, so the callback cannot complete
            // the source after the wait is over.
            using (ct.Register(s => { ((TaskCompletionSource<bool>)s).TrySetResult(true); }, taskCompletionSource))
            {
                // Intentional use of Object.ReferenceEquals
                if (!ReferenceEquals(task, await Task.WhenAny(task, taskCompletionSource.Task)))
                {
                    // Ignore errors
                    cleanup(task).FailOnFaulted();

                    // Built with ct, so the exception's CancellationToken property identifies the
                    // token that ended the wait.
                    throw new OperationCanceledException(ct);
                }
            }

            // Reached only when the task finished first; awaiting it returns its result or
            // rethrows its exception.
            return await task;
        }

        public static async Task<T> WithCancellationAsync<T>(this Task<T> task, CancellationToken ct)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();

            using (ct.Register(s => { ((TaskCompletionSource<bool>)s).TrySetResult(true); }, taskCompletionSource))
            {
                // Intentional use of Object.ReferenceEquals
                if (!ReferenceEquals(task, await Task.WhenAny(task, taskCompletionSource.Task)))
                {
                    // Ignore errors
                    IgnoreErrors(task);

                    throw new OperationCanceledException(ct);
                }
            }

            return await task;
        }

        public static async Task WithCancellationAsync(this Task task, Func<Task, Task> cleanup, CancellationToken ct)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();

            using (ct.Register(s => { ((TaskCompletionSource<bool>)s).TrySetResult(true); }, taskCompletionSource))
            {
                // Intentional use of Object.ReferenceEquals
                if (!ReferenceEquals(task, await Task.WhenAny(task, taskCompletionSource.Task)))
                {
                    // Ignore errors
                    cleanup(task).FailOnFaulted();

                    throw new OperationCanceledException(ct);
                }
            }

            await task;
        }

        public static async Task WithCancellationAsync(this Task task, CancellationToken ct)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();

            using (ct.Register(s => { ((TaskCompletionSource<bool>)s).TrySetResult(true); }, taskCompletionSource))
            {
                // Intentional use of Object.ReferenceEquals
                if (!ReferenceEquals(task, await Task.WhenAny(task, taskCompletionSource.Task)))
                {
                    // Ignore errors
                    task.IgnoreErrors();

                    throw new OperationCanceledException(ct);
                }
            }

            await task;
        }

        /// <summary>
        /// Prevents unobserved task exceptions from being flagged.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <remarks>
        /// See http://msdn.microsoft.com/library/system.threading.tasks.task.exception.aspx
        /// </remarks>
        public static void IgnoreErrors(this Task task)
        {
            // The continuation runs whatever the task's outcome. Reading Exception marks a faulted
            // task as observed, and the caller does not wait for the continuation.
            task.ContinueWith(
                t =>
                {
                    // Observe the task's exception so we don't cause an unobserved task exception
                    var ignore = t.Exception;
                }).FailOnFaulted();
        }
    }
}
