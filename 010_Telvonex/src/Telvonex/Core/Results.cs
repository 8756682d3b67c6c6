/*
 * Delivers posted results to a handler one at a time, in post order. Each Post appends a
 * continuation to one shared task chain under a lock. WhenPostedAsync returns the current end of
 * that chain, optionally raced against a cancellation token.
 */
namespace Telvonex.Core
{
    using System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    using global::System.Threading.Tasks;
    using global::System.Threading;

    public sealed class Results<T> : IResults<T>
    {

		#region fields and properties
		readonly Func<T, Task> resultHandlerAsync;
        readonly object syncRoot = new object();

        static readonly Task CompletedTask = Task.FromResult(true);
		public static readonly Results<T> None = new Results<T>((_) => { });

        Task lastPostTask = CompletedTask;
        #endregion

        public Results(Func<T, Task> resultHandlerAsync)
        {
            this.resultHandlerAsync = resultHandlerAsync;    
        }

		/// <summary>Delegate must be threadsafe and non-blocking.</summary>
		public Results(Action<T> resultHandler) : this(ToAsyncResultHandler(resultHandler))
        { }


        public long TaskChainLength { get; }


        public void Post(T result)
        {
            lock(syncRoot)
            {
                // Unwrap makes this link complete only when the async handler's task finishes, not
                // merely when it starts.
                lastPostTask = lastPostTask.ContinueWith(readLastPostTask =>
                {
					// A faulted or canceled link is passed along unchanged, so every later post
					// skips the handler and WhenPostedAsync reports that first failure.
					return readLastPostTask.IsFaulted || readLastPostTask.IsCanceled
						? readLastPostTask
						: resultHandlerAsync(result);
				})

                .Unwrap();
            }
        }
		/// <summary>Task that completes when the current chain of result handlers are executed.</summary>
		public Task WhenPostedAsync(CancellationToken ct = default)
        {
            lock(syncRoot)
            {
                // Only posts made before this call are covered; later posts extend the chain
                // beyond the returned task.
                return ct == default(CancellationToken) ? lastPostTask : WithCancellationAsync(lastPostTask, ct);
            }
        }


		static Func<T, Task> ToAsyncResultHandler(Action<T> resultHandler)
		{
			return (result) =>
			{
				try
				{
					resultHandler(result);
					return CompletedTask;
				}
				catch (Exception e)
				{
					// A synchronous throw is returned as a faulted task, so the chain records it
					// like an async failure.
					return FromExceptionAsync(e);
				}
			};
		}

		static Task<object> FromExceptionAsync(Exception exception)
		{
			var completionSource = new TaskCompletionSource<object>();
			completionSource.SetException(exception);
			return completionSource.Task;
		}

		static async Task WithCancellationAsync(Task task, CancellationToken ct)
		{
			var tcs = new TaskCompletionSource<bool>();
			using (ct.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
			{
                // If the token fires first, its task wins WhenAny and cancellation is thrown while
                // the chain keeps running.
                if (task != await Task.WhenAny(task, tcs.Task))
                    throw new OperationCanceledException(ct);
			}

            // throws an exception occuring with `task` if this point is reached. Which happens if `task` gets to complete quicker than `tcs.Task`
            await task;
		}
	}
}
