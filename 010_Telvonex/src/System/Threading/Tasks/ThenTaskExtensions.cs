namespace System.Threading.Tasks
{
	using Telvonex.Core.Contracts;
	using Telvonex.Core.Threading;
	using static Telvonex.Core.Threading.TaskBuilder;

	public static class ThenTaskExtensions
	{
		#region Conjunctions without `next` needing previous result

		/// <summary>
		/// Shared finished task with a null result, returned by the action overloads so ThenImpl
		/// can treat an action like a function that returns a task.
		/// </summary>
		static readonly Task<object> CompletedTask = FromResult<object>(null);

		/// <summary>Executes a chain of conjoined tasks.</summary>
		/// <param name="previousTask">The task that must complete before the follow-on piece</param>
		/// <param name="next">The objective to perform after previous task completes.</param>
		/// <param name="scheduler">Scheduler for the follow-on piece</param>
		/// <remarks>
		///     The follow-on piece will run synchronously after the previous
		///     task has completed. In simper terms, <paramref name="next"/>
		///     will be run by the same thread that ran <paramref name="previousTask"/>
		/// </remarks>
		public static Task Then(
            this Task previousTask,
			Action next,
            TaskScheduler scheduler = default)
		{
			previousTask.RequiresNotNull();
			next.RequiresNotNull();

			// The plain Task is converted to a typed task so the single generic ThenImpl can
			// handle it. The value it carries is ignored.
			return

				previousTask
				.TypedTaskFromTask()
                .ThenImpl(r =>
				{
					next();
					return CompletedTask;
				},
				scheduler);
		}

        /// <summary>Executes a chain of conjoined tasks.</summary>
        /// <typeparam name="T">Type of the result from the <paramref name="previousTask"/></typeparam>
        /// <param name="previousTask">The task that must complete before the follow-on piece</param>
        /// <param name="next">The objective to perform after previous task completes.</param>
        /// <param name="scheduler">Scheduler for the follow-on piece</param>
        /// <remarks>
        ///     The follow-on piece will run synchronously after the previous
        ///     task has completed. In simper terms, <paramref name="next"/>
        ///     will be run by the same thread that ran <paramref name="previousTask"/>
        /// </remarks>
        public static Task Then<T>(
            this Task<T> previousTask, 
            Action<T> next,
            TaskScheduler scheduler = default)
        {
            previousTask.RequiresNotNull();
			next.RequiresNotNull();

			return previousTask.ThenImpl(r =>
			{
				next(r);
				return CompletedTask;
			},
			scheduler);
		}
		#endregion

		#region Conjunctions without `next` NOT needing previous result

		/// <summary>Transforms a task by injecting a function into its task-chain. The injected function does not consume the result of the <paramref name="previousTask"/>.</summary>
		/// <remarks>
		/// NOTE: If the <paramref name="previousTask"/> faults, <paramref name="next"/> is not executed and the resulting task faults as well.
		/// If the <paramref name="previousTask"/> is cancelled, the resulting task is cancelled too.
		/// </remarks>
		/// <param name="next">The function to inject into the task-chain, which also determines the result of the final task in the task-chain</param>
		public static Task Then(this Task previousTask, Func<Task> next, TaskScheduler scheduler = default)
		{
			previousTask.RequiresNotNull();
			next.RequiresNotNull();

			// next is called only after previousTask succeeds. Its untyped task is converted to a
			// typed one so that its outcome also becomes the outcome of the chain.
			return previousTask.TypedTaskFromTask()
				.ThenImpl(r => next().TypedTaskFromTask(), scheduler);
		}

        /// <summary>Transforms a task by injecting a function into its task-chain. The injected function is applied to the result of the <paramref name="previousTask"/></summary>
        /// <typeparam name="T">Type of the result from the <paramref name="previousTask"/></typeparam>
        /// <remarks>
        /// NOTE: If the <paramref name="previousTask"/> faults, <paramref name="next"/> is not executed and the resulting task faults as well.
        /// If the <paramref name="previousTask"/> is cancelled, the resulting task is cancelled too.
        /// </remarks>
        /// <param name="next">The function to inject into the task-chain, which also determines the result of the final task in the task-chain</param>
        public static Task Then<T>(this Task<T> previousTask, Func<T, Task> next, TaskScheduler scheduler = default)
        {
            previousTask.RequiresNotNull();
			next.RequiresNotNull();

			return previousTask.ThenImpl(r => next(r).TypedTaskFromTask(), scheduler);
		}

		/// <summary>Transforms a task by injecting a function into its task-chain. The injected function does not consume the result of the <paramref name="previousTask"/></summary>
		/// <typeparam name="T">Type of the result from the <paramref name="next"/> function</typeparam>
		/// <remarks>
		/// NOTE: If the <paramref name="previousTask"/> faults, <paramref name="next"/> is not executed and the resulting task faults as well.
		/// If the <paramref name="previousTask"/> is cancelled, the resulting task is cancelled too.
		/// </remarks>
		/// <param name="next">The function to inject into the task-chain</param>
		public static Task<T> Then<T>(this Task previousTask, Func<T> next, TaskScheduler scheduler = default)
		{
			previousTask.RequiresNotNull();
			next.RequiresNotNull ();

			// next runs synchronously inside the continuation, and if it throws, ThenImpl turns
			// that into a faulted result.
			return previousTask.TypedTaskFromTask()
				.ThenImpl(r => FromResult(next()), scheduler);
		}

        /// <summary>Transforms a task by injecting a function into its task-chain. The injected function does not consume the result of the <paramref name="previousTask"/></summary>
        /// <typeparam name="T">Type of the result from the task returned by <paramref name="next"/></typeparam>
        /// <remarks>
        /// NOTE: If the <paramref name="previousTask"/> faults, <paramref name="next"/> is not executed and the resulting task faults as well.
        /// If the <paramref name="previousTask"/> is cancelled, the resulting task is cancelled too.
        /// </remarks>
        /// <param name="next">The function to inject into the task-chain</param>
        public static Task<T> Then<T>(this Task previousTask, Func<Task<T>> next, TaskScheduler scheduler = default)
        {
            previousTask.RequiresNotNull();
			next.RequiresNotNull();

			return previousTask.TypedTaskFromTask()
                .ThenImpl(r => next(), scheduler);
		}
		#endregion

		#region Conjunctions with `next` need previous result

		/// <summary>Transforms a task by injecting a function into its task-chain. The injected function also consumes the result of the <paramref name="previousTask"/>.</summary>
		/// <typeparam name="T1">type of the result from <paramref name="previousTask"/></typeparam>
		/// <typeparam name="T2">type of the result from the <paramref name="next"/> function</typeparam>
		/// <param name="next">The function to inject into the task-chain, which also determines the result of the final task in the task-chain</param>
		public static Task<T2> Then<T1, T2>(this Task<T1> previousTask, Func<T1, Task<T2>> next, TaskScheduler scheduler = default)
		{
			previousTask.RequiresNotNull();
			next.RequiresNotNull();

			return previousTask.ThenImpl(r => next(r), scheduler);
		}

		/// <summary>Transforms a task by injecting a function into its task-chain. The injected function also consumes the result of the <paramref name="previousTask"/>.</summary>
		/// <typeparam name="T1">type of the result from <paramref name="previousTask"/></typeparam>
		/// <typeparam name="T2">type of the result from the <paramref name="next"/> function</typeparam>
		/// <param name="next">The function to inject into the task-chain, which also determines the result of the final task in the task-chain</param>
		public static Task<T2> Then<T1, T2>(this Task<T1> previousTask, Func<T1, T2> next, TaskScheduler scheduler = default)
		{
			previousTask.RequiresNotNull();
			next.RequiresNotNull();

			return previousTask.ThenImpl(r => FromResult(next(r)), scheduler);
		}
		#endregion

		#region Actual `then` logic
		/// <summary>
		/// Shared engine behind every Then overload. Faults and cancellations of previousTask pass
		/// to the returned task without calling next, and next's own outcome, whether a result, a
		/// fault or a cancellation, becomes the outcome of the returned task.
		/// </summary>
		static Task<T2> ThenImpl<T1, T2>(this Task<T1> previousTask, Func<T1, Task<T2>> next, TaskScheduler scheduler = default)
		{
			// A null scheduler falls back to the thread pool scheduler rather than whatever
			// scheduler is current when Then is called.
			scheduler = scheduler ?? TaskScheduler.Default;

			var tcs = new TaskCompletionSource<T2>();

			// CancellationToken.None keeps the continuation from ever being skipped, so tcs is
			// always completed one way or another.
			previousTask.ContinueWith(
				_ =>
				{
					// Passing InnerExceptions, not the AggregateException itself, keeps the caller
					// from seeing a second layer of wrapping when it awaits the result.
					if (previousTask.IsFaulted) tcs.TrySetException(previousTask.Exception.InnerExceptions);
					else if (previousTask.IsCanceled) tcs.TrySetCanceled();
					else
					{
						try
						{
							// TrySetOutcome ties tcs to the task that next returns, so the
							// resulting task completes only when that inner task does.
							tcs.TrySetOutcome(next(previousTask.Result));
						}
						catch (OperationCanceledException)
						{
							tcs.TrySetCanceled();
						}
						catch (Exception e)
						{
							tcs.TrySetException(e);
						}
					}
				},
				CancellationToken.None,
				TaskContinuationOptions.ExecuteSynchronously,
				scheduler);

			return tcs.Task;
		}
		#endregion
	}
}
