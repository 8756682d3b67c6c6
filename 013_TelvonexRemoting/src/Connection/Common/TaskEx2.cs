/*
 * Task helpers for already-finished tasks and for abandoning a wait on cancellation. The completed
 * task and the non-generic canceled task are cached statics, while FromException and
 * FromIsCanceled<TResult> build a fresh TaskCompletionSource on each call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Common
{
	internal static class TaskEx2
	{
        private static readonly Task CompletedTask =  Task.FromResult(true);
		private static readonly Task CanceledTask = FromIsCanceled<object>();

        public static Task FromIsCompleted()
        {
            return CompletedTask;
        }

        public static Task<TResult> FromException<TResult>(Exception exception)
        {
            var tcs = new TaskCompletionSource<TResult>();
            tcs.SetException(exception);
            return tcs.Task;
        }

        public static Task FromException(Exception exception)
        {
            return FromException<object>(exception);
        }


        public static Task<TResult> FromIsCanceled<TResult>()
        {
            var tcs = new TaskCompletionSource<TResult>();
            tcs.SetCanceled();
            return tcs.Task;
        }

        public static Task FromIsCanceled()
        {
            return CanceledTask;
        }

        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken ct)
        {
            var tcs = new TaskCompletionSource<bool>();

            // The using block disposes the registration, so the callback is removed once the wait
            // ends; if ct is already cancelled, the callback runs at once.
            using (ct.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                // When cancellation wins the race, the original task keeps running and only this
                // wait is abandoned. Otherwise, awaiting task again returns its result or rethrows
                // its exception.
                if (task != await Task.WhenAny(task, tcs.Task))
                    throw new OperationCanceledException(ct);
            }

            return await task;
        }

        public static async Task WithCancellation(this Task task, CancellationToken ct)
        {
            var tcs = new TaskCompletionSource<bool>();

            using (ct.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                if (task != await Task.WhenAny(task, tcs.Task))
                    throw new OperationCanceledException(ct);
            }

            await task;
        }

    }
}
