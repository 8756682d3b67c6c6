using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;

namespace System.Threading.Tasks
{
	/// <summary>
	/// Provides extensions to tasks for executing code once a task has been canceled.
	/// </summary>
	public static class CanceledTaskExtensions
	{
		/// <summary>
		/// A simple task
		/// </summary>
		/// <remarks>
		/// Used rather than <see cref="TaskBuilder.FromResult{T}(T)">FromResult</see> to make it more easily inlined
		/// </remarks>
		private static readonly Task<object> CompletedTask = TaskBuilder.FromResult<object>(null);

		/// <summary>
		/// A task that will execute an action when the task has been canceled
		/// </summary>
		/// <param name="previousTask">The previous task</param>
		/// <param name="canceledAction">The action to execute</param>
		/// <param name="scheduler">The scheduler on which to execute the action. Defaults to the default task scheduler.</param>
		/// <returns>The new task</returns>
		public static Task Canceled(this Task previousTask, Action canceledAction, TaskScheduler scheduler = null)
		{
			// Arguments are checked here, before scheduling, so a null fails at the call site and
			// not inside the continuation.
			Parameter.RequiresNotNull(previousTask);
			Parameter.RequiresNotNull(canceledAction);

			// The action is wrapped to return an already completed object task so that all
			// overloads share the single typed implementation.
			return CanceledImpl(previousTask.TypedTaskFromTask(), () => { canceledAction(); return CompletedTask; }, scheduler);
		}

		/// <summary>
		/// A task that will execute a function that will produce a task when the task is canceled
		/// </summary>
		/// <param name="previousTask">The previous task</param>
		/// <param name="canceledFunction">The function to execute that will produce a task</param>
		/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
		/// <returns>The new task</returns>
		public static Task Canceled(this Task previousTask, Func<Task> canceledFunction, TaskScheduler scheduler = null)
		{
			Parameter.RequiresNotNull(previousTask);
			Parameter.RequiresNotNull(canceledFunction);

			// The produced task is typed after the call, so a null return from canceledFunction
			// throws inside CanceledImpl and faults the result.
			return CanceledImpl(previousTask.TypedTaskFromTask(), () => canceledFunction().TypedTaskFromTask(), scheduler);
		}

		/// <summary>
		/// A task that will execute a function to produce the task result when the task is canceled
		/// </summary>
		/// <typeparam name="T">The type of the result</typeparam>
		/// <param name="previousTask">The previous task</param>
		/// <param name="catchFunction">The function that will serve as the new result</param>
		/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
		/// <returns>The new task</returns>
		public static Task<T> Canceled<T>(this Task<T> previousTask, Func<T> catchFunction, TaskScheduler scheduler = null)
		{
			Parameter.RequiresNotNull(previousTask);
			Parameter.RequiresNotNull(catchFunction);

			return CanceledImpl(previousTask, () =>
			{
				// The fallback value is computed inside the continuation; if catchFunction throws,
				// CanceledImpl turns that into a fault or cancellation.
				T cancelResult = catchFunction();

				// The ready value is wrapped in a task started on the default scheduler so it can
				// pass through the task-based outcome path.
				return Task.Factory.StartNew(() => cancelResult);
			}, scheduler);
		}

		/// <summary>
		/// A task that will execute a function to produce the task result when the task is canceled
		/// </summary>
		/// <typeparam name="T">The type of the result</typeparam>
		/// <param name="previousTask">The previous task</param>
		/// <param name="catchFunction">The function to execute that will return a task which will serve as the new result</param>
		/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
		/// <returns>The new task</returns>
		public static Task<T> Canceled<T>(this Task<T> previousTask, Func<Task<T>> catchFunction, TaskScheduler scheduler = null)
		{
			Parameter.RequiresNotNull(previousTask);
			Parameter.RequiresNotNull(catchFunction);

			// The function is passed through unchanged because it already returns Task<T>.
			return CanceledImpl(previousTask, () => catchFunction(), scheduler);
		}

		/// <summary>
		/// Handles the setup of the actual function execution after canceled state transition
		/// </summary>
		/// <typeparam name="T">The type of the result</typeparam>
		/// <param name="previousTask">The previous task</param>
		/// <param name="canceledFunction">The function to execute that will return a task which will serve as the new result</param>
		/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
		/// <returns>The new task</returns>
		private static Task<T> CanceledImpl<T>(Task<T> previousTask, Func<Task<T>> canceledFunction, TaskScheduler scheduler = null)
		{
			// A null scheduler means TaskScheduler.Default, not the caller's current scheduler.
			scheduler = scheduler ?? TaskScheduler.Default;

			var tcs = new TaskCompletionSource<T>();

			// CancellationToken.None keeps this continuation from being skipped, so tcs is always
			// completed once previousTask finishes.
			previousTask.ContinueWith(_ =>
			{
				// Completion and fault are forwarded unchanged; the handler runs only on
				// cancellation.
				if (!previousTask.IsCanceled)
				{
					tcs.TrySetOutcome(previousTask);
					return;
				}

				try
				{
					// The handler's task decides the final outcome, so it may complete, fault or
					// cancel the result.
					tcs.TrySetOutcome(canceledFunction());
				}
				catch (OperationCanceledException)
				{
					// A handler that throws OperationCanceledException cancels the result instead
					// of faulting it.
					tcs.TrySetCanceled();
				}
				catch (Exception exception)
				{
					tcs.TrySetException(exception);
				}
			}, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, scheduler);

			return tcs.Task;
		}
	}
}
