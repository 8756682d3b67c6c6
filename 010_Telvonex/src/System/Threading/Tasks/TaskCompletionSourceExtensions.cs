using System.Threading.Tasks;

namespace System.Threading.Tasks
{
	/// <summary>
	/// Provides extensions for the <see cref="TaskCompletionSource{T}"/>
	/// </summary>
	public static class TaskCompletionSourceExtensions
	{
		/// <summary>
		/// Sets the outcome of the source with a complete, cancelled or faulted state (with exception data).
		/// </summary>
		/// <typeparam name="T">The type of the previous task completion source.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="resultFunction">The result function.</param>
		public static void TrySetOutcome<T>(this TaskCompletionSource<T> source, Func<T> resultFunction)
		{
			// This wraps a synchronous result producer so that its exceptions become the source's
			// final state.
			try
			{
				T result = resultFunction();

				source.TrySetResult(result);
			}
			catch (OperationCanceledException)
			{
				source.TrySetCanceled();
			}
			catch (AggregateException ex)
			{
				// An aggregate whose first flattened inner exception is a cancellation counts as
				// canceled, even if other inner exceptions are faults.
				if (ex.Flatten().InnerException is OperationCanceledException)
					source.TrySetCanceled();
				else
					source.TrySetException(ex.Flatten().InnerExceptions);
			}
			catch (Exception exception)
			{
				source.TrySetException(exception);
			}
		}

		/// <summary>
		/// Sets the outcome of the source with a complete, cancelled or faulted state (with exception data).
		/// </summary>
		/// <typeparam name="T">The type of the previous task completion source.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="task">The task.</param>
		public static void TrySetOutcome<T>(this TaskCompletionSource<T> source, Task<T> task)
		{
			// The outcome is forwarded asynchronously once task completes; the Try calls ignore a
			// source that is already completed.
			task.ContinueWith(t =>
			{
				if (t.IsCanceled)
				{
					source.TrySetCanceled();
				}
				else if (t.IsFaulted)
				{
					// Flattening turns nested aggregates into a single level of exceptions on the
					// source.
					source.TrySetException(t.Exception.Flatten().InnerExceptions);
				}
				else
				{
					source.TrySetResult(t.Result);
				}
			}, TaskContinuationOptions.ExecuteSynchronously);
		}


		/// <summary>
		/// Sets the outcome of the source with a complete, cancelled or faulted state (with exception data).
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="task">The task.</param>
		public static void TrySetOutcome(this TaskCompletionSource<object> source, Task task)
		{
			// For untyped tasks success maps to a null result, since there is no value to carry
			// over.
			task.ContinueWith(t =>
			{
				if (t.IsCanceled)
				{
					source.TrySetCanceled();
				}
				else if (t.IsFaulted)
				{
					source.TrySetException(t.Exception.Flatten().InnerExceptions);
				}
				else
				{
					source.TrySetResult(null);
				}

			}, TaskContinuationOptions.ExecuteSynchronously);
		}

	}
}
