using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>
    /// This class help to create long running task
    /// </summary>
    public static class LongRunningTask
    {
        const TaskCreationOptions LongRunningTaskCreationOptions = TaskCreationOptions.LongRunning;

        /// <summary>
        /// Captured when the class is first used, so later changes to the default scheduler do not
        /// affect long-running tasks.
        /// </summary>
        static readonly TaskScheduler LongRunningTaskScheduler = TaskScheduler.Default;

        static readonly object TaskCountersSyncLock = new object();

        /// <summary>
        /// Both counters are changed only while holding TaskCountersSyncLock.
        /// </summary>
        static int currentTaskCount;

        static int peakTaskCount;

        /// <summary>
        /// Gets the current number of currently running long running tasks in the entire process. 
        /// </summary>
        public static int CurrentTaskCount
        {
            get
            {
                lock (TaskCountersSyncLock)
                {
                    return currentTaskCount;
                }
            }
        }

        /// <summary>
        /// Gets the maximum concurrency level that has ever been seen.
        /// </summary>
        public static int PeakTaskCount
        {
            get
            {
                lock (TaskCountersSyncLock)
                {
                    return peakTaskCount;
                }
            }
        }

        /// <summary>
        /// Gets the current number of currently running long running tasks and maximum concurrency
        /// level that has ever been seen in the entire process.  method should be used for testing purposes
        /// only and can be considered just as an approximation;
        /// if multiple instance running task schedulers exist, this method won't yield meaningful results.
        /// </summary>
        /// <param name="currentTaskCount">Will be set to the current number of long running tasks, including tasks that have finished execution but aren't yet cleaned up.</param>
        /// <param name="peakTaskCount">Will be set to the maximum concurrency level ever seen. </param>
        public static void GetTaskCounters(out int currentTaskCount, out int peakTaskCount)
        {
            lock (TaskCountersSyncLock)
            {
                currentTaskCount = LongRunningTask.currentTaskCount;
                peakTaskCount = LongRunningTask.peakTaskCount;
            }
        }

        /// <summary>
        /// Creates and starts a task for the specified Action delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <param name="action">The action to be executed asynchronously.</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task Run(Action action)
        {
            return StartNewAndUpdateCounters(
                () =>
                    Task.Factory.StartNew(
                        action,
                        CancellationToken.None,
                        TaskCreationOptions.LongRunning,
                        LongRunningTaskScheduler
                    )
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Action delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <param name="action">The action to be executed asynchronously.</param>
        /// <param name="ct"><see cref="CancellationToken"/> used to cancel task</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task Run(Action action, CancellationToken ct)
        {
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory.StartNew(
						action,
						ct,
						TaskCreationOptions.LongRunning,
						LongRunningTaskScheduler
					)
            );
        }

        /// <summary>
        /// Creates and starts a task for the specified Action delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <param name="action">The action to be executed asynchronously.</param>
        /// <param name="state">Task state that will be used when task is executed.</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task Run(Action<object> action, object state)
        {
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory.StartNew(
						action,
						state,
						CancellationToken.None,
						TaskCreationOptions.LongRunning,
						LongRunningTaskScheduler
					)
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Action delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <param name="action">The action to be executed asynchronously.</param>
        /// <param name="state">Task state that will be used when task is executed.</param>
        /// <param name="ct"><see cref="CancellationToken"/> used to cancel task</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task Run(Action<object> action, object state, CancellationToken ct)
        {
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory.StartNew(
						action,
						state,
						ct,
						TaskCreationOptions.LongRunning,
						LongRunningTaskScheduler
					)
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Func delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <typeparam name="TResult">The type of the result of function</typeparam>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task<TResult> Run<TResult>(Func<TResult> function)
        {
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory.StartNew(
						function,
						CancellationToken.None,
						TaskCreationOptions.LongRunning,
						LongRunningTaskScheduler
					)
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Func delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <typeparam name="TResult">The type of the result of function</typeparam>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <param name="ct"><see cref="CancellationToken"/> used to cancel task</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task<TResult> Run<TResult>(Func<TResult> function, CancellationToken ct)
        {
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory.StartNew(
						function,
						ct,
						TaskCreationOptions.LongRunning,
						LongRunningTaskScheduler
					)
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Func delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <typeparam name="TResult">The type of the result of function</typeparam>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <param name="state">Task state that will be used when task is executed.</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task<TResult> Run<TResult>(Func<object, TResult> function, object state)
        {
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory.StartNew(
						function,
						state,
						CancellationToken.None,
						TaskCreationOptions.LongRunning,
						LongRunningTaskScheduler
					)
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Func delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <typeparam name="TResult">The type of the result of function</typeparam>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <param name="state">Task state that will be used when task is executed.</param>
        /// <param name="ct"><see cref="CancellationToken"/> used to cancel task</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task<TResult> Run<TResult>(Func<object, TResult> function, object state, CancellationToken ct)
        {
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory.StartNew(
						function,
						state,
						ct,
						TaskCreationOptions.LongRunning,
						LongRunningTaskScheduler
					)
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Action delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task Run(Func<Task> function)
        {
            // Unwrap makes the returned task, and the counter, follow the inner task, not only the
            // delegate that starts it.
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory
						.StartNew(
							function,
							CancellationToken.None,
							TaskCreationOptions.LongRunning,
							LongRunningTaskScheduler
						).Unwrap()
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Action delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <param name="ct"><see cref="CancellationToken"/> used to cancel task</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task Run(Func<Task> function, CancellationToken ct)
        {
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory
						.StartNew(
							function,
							ct,
							TaskCreationOptions.LongRunning,
							LongRunningTaskScheduler
						).Unwrap()
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Action delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <param name="state">Task state that will be used when task is executed.</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task Run(Func<object, Task> function, object state)
        {
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory
						.StartNew(
							function,
							state,
							CancellationToken.None,
							TaskCreationOptions.LongRunning,
							LongRunningTaskScheduler
						).Unwrap()
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Action delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <param name="state">Task state that will be used when task is executed.</param>
        /// <param name="ct"><see cref="CancellationToken"/> used to cancel task</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task Run(Func<object, Task> function, object state, CancellationToken ct)
        {
            return StartNewAndUpdateCounters(
				() =>
					Task.Factory
						.StartNew(
							function,
							state,
							ct,
							TaskCreationOptions.LongRunning,
							LongRunningTaskScheduler
						).Unwrap()
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Func delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <typeparam name="TResult">The type of the result of function</typeparam>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task<TResult> Run<TResult>(Func<Task<TResult>> function)
        {
            return StartNewAndUpdateCounters<TResult>(
				() =>
					Task.Factory
						.StartNew(
							function,
							CancellationToken.None,
							TaskCreationOptions.LongRunning,
							LongRunningTaskScheduler
						).Unwrap()
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Func delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <typeparam name="TResult">The type of the result of function</typeparam>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <param name="ct"><see cref="CancellationToken"/> used to cancel task</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task<TResult> Run<TResult>(Func<Task<TResult>> function, CancellationToken ct)
        {
            return StartNewAndUpdateCounters<TResult>(
				() =>
					Task.Factory
						.StartNew(
							function,
							ct,
							TaskCreationOptions.LongRunning,
							LongRunningTaskScheduler
						).Unwrap()
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Func delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <typeparam name="TResult">The type of the result of function</typeparam>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <param name="state">Task state that will be used when task is executed.</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task<TResult> Run<TResult>(Func<object, Task<TResult>> function, object state)
        {
            return StartNewAndUpdateCounters<TResult>(
				() =>
					Task.Factory
						.StartNew(
							function,
							state,
							CancellationToken.None,
							TaskCreationOptions.LongRunning,
							LongRunningTaskScheduler
						).Unwrap()
			);
        }

        /// <summary>
        /// Creates and starts a task for the specified Func delegate, and schedules it for execution
        /// as a long running task on the default task scheduler.
        /// </summary>
        /// <typeparam name="TResult">The type of the result of function</typeparam>
        /// <param name="function">The function to be executed asynchronously.</param>
        /// <param name="state">Task state that will be used when task is executed.</param>
        /// <param name="ct"><see cref="CancellationToken"/> used to cancel task</param>
        /// <returns>The task that's scheduled for execution.</returns>
        public static Task<TResult> Run<TResult>(Func<object, Task<TResult>> function, object state,
            CancellationToken ct)
        {
            return StartNewAndUpdateCounters<TResult>(
				() =>
					Task.Factory
						.StartNew(
							function,
							state,
							ct,
							TaskCreationOptions.LongRunning,
							LongRunningTaskScheduler
						).Unwrap()
			);
        }

        internal static void ResetPeakTaskCount()
        {
            lock (TaskCountersSyncLock)
            {
                // The peak is reset to the number of tasks running now, not to zero, so it never
                // drops below the current count.
                peakTaskCount = currentTaskCount;
            }
        }

        private static Task StartNewAndUpdateCounters(Func<Task> taskFactoryFunc)
        {
            // The count is raised before the task is created, so a task that finishes at once
            // cannot bring the count below zero.
            IncreaseAndUpdateTaskCounters();
            Task task = taskFactoryFunc();
            AddDecreaseCurrentTaskCountContinuation(task);
            return task;
        }

        private static void AddDecreaseCurrentTaskCountContinuation(Task task)
        {
            // Runs on completion in any state, including cancellation or fault, so every increment
            // is matched by one decrement.
            task.ContinueWith(
				DecreaseCurrentTaskCount,
				TaskContinuationOptions.ExecuteSynchronously
			);
        }

        private static Task<TResult> StartNewAndUpdateCounters<TResult>(
            Func<Task<TResult>> taskFactoryFunc)
        {
            IncreaseAndUpdateTaskCounters();

            var task = taskFactoryFunc();
            AddDecreaseCurrentTaskCountContinuation(task);
            return task;
        }

        private static void IncreaseAndUpdateTaskCounters()
        {
            lock (TaskCountersSyncLock)
            {
                currentTaskCount++;
                peakTaskCount = Math.Max(peakTaskCount, currentTaskCount);
            }
        }

        private static void DecreaseCurrentTaskCount(Task task)
        {
            lock (TaskCountersSyncLock)
            {
                currentTaskCount--;
            }
        }
    }
}
