using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;

namespace System.Threading.Tasks
{
	/// <summary>
	/// Provides extensions to tasks for executing code once a task has completed.
	/// </summary>
	public static class FinallyTaskExtensions
	{
		/// <summary>
		/// This shared completed task is returned by action-based overloads once the action has
		/// run.
		/// </summary>
		private static readonly Task CompletedTask = TaskBuilder.FromIsCompleted();

		/// <summary>
		/// A task that will execute an action after the previous task is complete
		/// </summary>
		/// <typeparam name="T">The type of the initial task's result</typeparam>
		/// <param name="previousTask">The previous task</param>
		/// <param name="finallyAction">The action to execute</param>
		/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
		/// <returns>The new task</returns>
		public static Task<T> Finally<T>(this Task<T> previousTask, Action finallyAction, TaskScheduler scheduler = null)
		{
			Parameter.RequiresNotNull(previousTask);
			Parameter.RequiresNotNull(finallyAction);

			// The action runs synchronously inside the continuation; the returned completed task
			// only signals that it is done.
			return FinallyImpl(previousTask, () => { finallyAction(); return CompletedTask; }, scheduler);
		}

		/// <summary>
		/// A task that will execute a function that will produce a task after the previous task is complete
		/// </summary>
		/// <typeparam name="T">The type of the initial task's result</typeparam>
		/// <param name="previousTask">The previous task</param>
		/// <param name="finallyFunction">The function to execute that will produce a task</param>
		/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
		/// <returns>The new task</returns>
		public static Task<T> Finally<T>(this Task<T> previousTask, Func<Task> finallyFunction, TaskScheduler scheduler = null)
		{
			Parameter.RequiresNotNull(previousTask);
			Parameter.RequiresNotNull(finallyFunction);

			// The previous task's result is kept; the task from finallyFunction only gates when
			// and how the chain ends.
			return FinallyImpl(previousTask, () => finallyFunction(), scheduler);
		}

		/// <summary>
		/// A task that will execute an action after the previous task is complete
		/// </summary>
		/// <param name="previousTask">The previous task</param>
		/// <param name="finallyAction">The action to execute</param>
		/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
		/// <returns>The new task</returns>
		public static Task Finally(this Task previousTask, Action finallyAction, TaskScheduler scheduler = null)
		{
			Parameter.RequiresNotNull(previousTask);
			Parameter.RequiresNotNull(finallyAction);

			// The untyped task is converted so the generic implementation can carry its outcome.
			return FinallyImpl(previousTask.TypedTaskFromTask(), () => { finallyAction(); return CompletedTask; }, scheduler);
		}

		/// <summary>
		/// A task that will execute a function that will produce a task after the previous task is complete
		/// </summary>
		/// <param name="previousTask">The previous task</param>
		/// <param name="finallyFunction">The function to execute that will produce a task</param>
		/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
		/// <returns>The new task</returns>
		public static Task Finally(this Task previousTask, Func<Task> finallyFunction, TaskScheduler scheduler = null)
		{
			Parameter.RequiresNotNull(previousTask);
			Parameter.RequiresNotNull(finallyFunction);

			return FinallyImpl(previousTask.TypedTaskFromTask(), () => finallyFunction(), scheduler);
		}

		/// <summary>
		/// Handles the setup of the actual function execution after task completion
		/// </summary>
		/// <typeparam name="T">The type of the result</typeparam>
		/// <param name="previousTask">The previous task</param>
		/// <param name="finallyFunction">The function to execute that will return a task</param>
		/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
		/// <returns>The new task</returns>
		private static Task<T> FinallyImpl<T>(Task<T> previousTask, Func<Task> finallyFunction, TaskScheduler scheduler = null)
		{
			// A null scheduler means TaskScheduler.Default.
			scheduler = scheduler ?? TaskScheduler.Default;

			var tcs = new TaskCompletionSource<T>();

			// This runs for every outcome of previousTask: success, fault or cancellation.
			previousTask.ContinueWith(_ =>
			{
				try
				{
					// The finally step is awaited before the outcome is set, so callers see
					// completion only after cleanup; a null returned task throws here and faults
					// the result.
					finallyFunction().ContinueWith(t =>
					{
						if (t.IsFaulted)
						{
							// A failed finally step replaces the original outcome, even a
							// successful one.
							tcs.TrySetException(t.Exception.InnerExceptions);
						}
						else if (t.IsCanceled)
						{
							// SetCanceled throws if tcs was already completed, unlike the Try
							// variants used elsewhere.
							tcs.SetCanceled();
						}
						else
						{
							// Only when the finally step succeeds is the original outcome of
							// previousTask forwarded.
							tcs.TrySetOutcome(previousTask);
						}
					}, TaskContinuationOptions.ExecuteSynchronously);
				}
				catch (OperationCanceledException)
				{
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
