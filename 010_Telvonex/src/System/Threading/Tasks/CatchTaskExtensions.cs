using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;

namespace System.Threading.Tasks
{
	/// <summary>
	/// Provides extensions to tasks for catching / handling exceptions.
	/// </summary>
	public static class CatchTaskExtensions
	{
		/// <summary>
		/// Provides an implementation of the <see cref="ICatch"/> interface.
		/// </summary>
		private class CatchImplementation : ICatch
		{
			/// <summary>
			/// A simple task
			/// </summary>
			/// <remarks>
			/// Used rather than <see cref="TaskBuilder.FromResult{T}(T)">FromResult</see> to make it more easily inlined
			/// </remarks>
			private static readonly Task<object> CompletedTask = TaskBuilder.FromResult<object>(null);

			/// <summary>
			/// The previous task.
			/// </summary>
			private readonly Task<object> previousTask;

			/// <summary>
			/// Initializes a new instance of the <see cref="CatchImplementation"/> class.
			/// </summary>
			/// <param name="previousTask">The previous task.</param>
			public CatchImplementation(Task previousTask)
			{
				// The untyped task is typed once here so every rule in this class can reuse the
				// shared generic ExceptionImpl.
				Parameter.RequiresNotNull(previousTask);

				this.previousTask = previousTask.TypedTaskFromTask();
			}

			/// <summary>
			/// A task that will execute an action when the task has faulted due to an exception of the type specified.
			/// </summary>
			/// <typeparam name="TException">The type of exception to execute on.</typeparam>
			/// <param name="catchAction">The action to execute.</param>
			/// <param name="scheduler">The scheduler on which to execute the action. Defaults to the default task scheduler.</param>
			/// <returns>The new task.</returns>
			public Task Exception<TException>(Action<TException> catchAction, TaskScheduler scheduler = null)
				where TException : System.Exception
			{
				Parameter.RequiresNotNull(catchAction);

				// Handling the exception with an action turns the faulted chain into a successful
				// one with a null object result.
				return ExceptionImpl(previousTask, (TException e) => { catchAction(e); return CompletedTask; }, scheduler);
			}

			/// <summary>
			/// A task that will execute a function to produce the task result when the task has faulted due to an exception of the type specified.
			/// </summary>
			/// <typeparam name="TException">The type of exception to execute on.</typeparam>
			/// <param name="catchFunction">The function to execute that will return a task which will serve as the new result.</param>
			/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
			/// <returns>The new task.</returns>
			public Task Exception<TException>(Func<TException, Task> catchFunction, TaskScheduler scheduler = null)
				where TException : System.Exception
			{
				Parameter.RequiresNotNull(catchFunction);

				// A null task returned by catchFunction makes the typing call throw, which faults
				// the result.
				return ExceptionImpl(previousTask, (TException e) => catchFunction(e).TypedTaskFromTask(), scheduler);
			}

			/// <summary>
			/// A task that will execute an action when the task has faulted due to an exception of the type specified before re-throwing the original exception.
			/// </summary>
			/// <typeparam name="TException">The type of exception to execute on.</typeparam>
			/// <param name="catchAction">The action to execute.</param>
			/// <param name="scheduler">The scheduler on which to execute the action. Defaults to the default task scheduler.</param>
			/// <returns>The new task.</returns>
			public Task ExceptionAndThrow<TException>(Action<TException> catchAction, TaskScheduler scheduler = null)
				where TException : System.Exception
			{
				Parameter.RequiresNotNull(catchAction);

				// The action only observes the exception; the result stays faulted with the
				// original exception unless the action fails.
				return ExceptionImpl(previousTask, (TException e) =>
				{
					try
					{
						catchAction(e);
						// The original exception instance is returned as the fault, not a wrapper.
						return TaskBuilder.FromException<object>(e);
					}
					catch (OperationCanceledException)
					{
						// Cancellation raised by the action overrides the original fault.
						return TaskBuilder.FromIsCanceled<object>();
					}
					catch (Exception exception)
					{
						// An exception from the action replaces the original one as the fault.
						return TaskBuilder.FromException<object>(exception);
					}
				}, scheduler);
			}
		}

		/// <summary>
		/// Provides an implementation of the <see cref="ICatch{T}"/> interface.
		/// </summary>
		/// <typeparam name="T">The type of the initial task.</typeparam>
		private class CatchImplementation<T> : ICatch<T>
		{
			/// <summary>
			/// The previous task.
			/// </summary>
			private readonly Task<T> previousTask;

			/// <summary>
			/// Initializes a new instance of the <see cref="CatchImplementation{T}"/> class.
			/// </summary>
			/// <param name="previousTask">The previous task.</param>
			public CatchImplementation(Task<T> previousTask)
			{
				Parameter.RequiresNotNull(previousTask);

				// The typed task is stored directly, so the result type is kept through the catch
				// chain.
				this.previousTask = previousTask;
			}

			/// <summary>
			/// A task that will execute a function to produce the task result when the task has faulted due to an exception of the type specified.
			/// </summary>
			/// <typeparam name="TException">The type of exception to execute on.</typeparam>
			/// <param name="catchFunction">The function that will serve as the new result.</param>
			/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
			/// <returns>The new task.</returns>
			public Task<T> Exception<TException>(Func<TException, T> catchFunction, TaskScheduler scheduler = null)
				where TException : System.Exception
			{
				Parameter.RequiresNotNull(catchFunction);

				return ExceptionImpl(previousTask, (TException e) =>
				{
					// The fallback value is computed inside the continuation, so an exception from
					// catchFunction becomes the outcome of the returned task.
					T exceptionResult = catchFunction(e);

					// The value is wrapped in a task on the default scheduler to reuse the
					// task-based outcome path.
					return Task.Factory.StartNew(() => exceptionResult);
				}, scheduler);
			}

			/// <summary>
			/// A task that will execute a function to produce the task result when the task has faulted due to an exception of the type specified.
			/// </summary>
			/// <typeparam name="TException">The type of exception to execute on.</typeparam>
			/// <param name="catchFunction">The function to execute that will return a task which will serve as the new result.</param>
			/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
			/// <returns>The new task.</returns>
			public Task<T> Exception<TException>(Func<TException, Task<T>> catchFunction, TaskScheduler scheduler = null)
				where TException : System.Exception
			{
				Parameter.RequiresNotNull(catchFunction);

				// The handler's task becomes the result as-is, including its own fault or
				// cancellation.
				return ExceptionImpl(previousTask, (TException e) => catchFunction(e), scheduler);
			}

			/// <summary>
			/// A task that will execute an action and produce the task result when the task has faulted due to an exception of the type specified before re-throwing the original exception.
			/// </summary>
			/// <typeparam name="TException">The type of exception to execute on.</typeparam>
			/// <param name="catchAction">The function to execute that will return a task which will serve as the new result.</param>
			/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
			/// <returns>The new task.</returns>
			public Task<T> ExceptionAndThrow<TException>(Action<TException> catchAction, TaskScheduler scheduler = null)
				where TException : System.Exception
			{
				Parameter.RequiresNotNull(catchAction);

				// Same contract as the untyped ExceptionAndThrow, except the result keeps the type
				// T.
				return ExceptionImpl(previousTask, (TException e) =>
				{
					try
					{
						catchAction(e);
						return TaskBuilder.FromException<T>(e);
					}
					catch (OperationCanceledException)
					{
						return TaskBuilder.FromIsCanceled<T>();
					}
					catch (Exception exception)
					{
						return TaskBuilder.FromException<T>(exception);
					}
				}, scheduler);
			}
		}

		/// <summary>
		/// Sets up a task to handle an exception for a previous task
		/// </summary>
		/// <param name="previousTask">The task</param>
		/// <returns>An interface for adding rules for handling exceptions</returns>
		public static ICatch Catch(this Task previousTask)
			=> new CatchImplementation(previousTask);

		/// <summary>
		/// Sets up a task to handle an exception for a previous task
		/// </summary>
		/// <typeparam name="T">The type of the initial task.</typeparam>
		/// <param name="previousTask">The task</param>
		/// <returns>An interface for adding rules for handling exceptions</returns>
		public static ICatch<T> Catch<T>(this Task<T> previousTask) 
			=> new CatchImplementation<T>(previousTask);

		/// <summary>
		/// Handles the setup of the actual function execution after exception state transition.
		/// </summary>
		/// <typeparam name="T">The type of the result.</typeparam>
		/// <typeparam name="TException">The type of exception to execute on.</typeparam>
		/// <param name="previousTask">The previous task.</param>
		/// <param name="catchFunction">The function to execute that will return a task which will serve as the new result.</param>
		/// <param name="scheduler">The scheduler on which to execute the function. Defaults to the default task scheduler.</param>
		/// <returns>The new task.</returns>
		private static Task<T> ExceptionImpl<T, TException>(Task<T> previousTask, Func<TException, Task<T>> catchFunction, TaskScheduler scheduler = null)
			where TException : Exception
		{
			// A null scheduler means TaskScheduler.Default.
			scheduler = scheduler ?? TaskScheduler.Default;

			var tcs = new TaskCompletionSource<T>();

			// CancellationToken.None ensures this continuation is never skipped, so tcs is always
			// completed.
			previousTask.ContinueWith(_ =>
			{
				// Success and cancellation pass through; only a fault is examined.
				if (!previousTask.IsFaulted)
				{
					tcs.TrySetOutcome(previousTask);
					return;
				}

				try
				{
					// The nested aggregates are flattened first so a TException wrapped at any
					// depth is found; only the first match is handed to the handler, and later
					// ones are dropped.
					var correctException = previousTask.Exception.Flatten().InnerExceptions.FirstOrDefault(e => e is TException) as TException;

					if (correctException != null)
					{
						tcs.TrySetOutcome(catchFunction(correctException));
					}
					else
					{
						// If nothing matches, the original inner exceptions are rethrown
						// unflattened, leaving them as they were.
						tcs.TrySetException(previousTask.Exception.InnerExceptions);
					}
				}
				catch (OperationCanceledException)
				{
					// OperationCanceledException from the handler cancels the result instead of
					// faulting it.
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
