using Telvonex.Core.Contracts;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>
    /// This is a class that throttles requests to a large concurrent enterprise resource.
    /// </summary>
    public class TaskThrottler
    {
        /// <summary>
        /// The semaphore's count is the number of free slots; each Run call takes one slot before
        /// starting and gives it back when it finishes.
        /// </summary>
        readonly SemaphoreSlim semaphore;

        /// <summary>
        /// Creates an instance of TaskThrottler
        /// </summary>
        /// <param name="maxConcurrencyLevel">
        /// Maximum number of tasks to be run concurrently
        /// </param>
        public TaskThrottler(int maxConcurrencyLevel)
        {
            // A count of zero or less would give a semaphore that never lets anything run, so only
            // positive values are accepted.
            Parameter.Requires(maxConcurrencyLevel > 0);
            // The initial and maximum counts are equal, so a Release without a matching wait
            // throws SemaphoreFullException instead of quietly adding a slot.
            semaphore = new SemaphoreSlim(maxConcurrencyLevel, maxConcurrencyLevel);
        }

        /// <summary>
        /// This method runs your method simultaneously with a maximum concurrency level.
        /// </summary>
        /// <typeparam name="TResult">
        /// Type of object that the Task "taskFunction" will return asynchronously
        /// </typeparam>
        /// <param name="taskFunction"></param>
        /// <param name="cancellationToken">can be used to stop the wait for the slot to run the task.</param>
        /// <returns>
        /// The taskFunction Task
        /// </returns>
        public async Task<TResult> Run<TResult>(Func<Task<TResult>> taskFunction, CancellationToken cancellationToken = default)
        {
            // If the token is canceled while waiting, this throws before the try block is entered,
            // so no slot is taken and none is released.
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                // The slot is held until the returned task completes, not just until taskFunction
                // returns, so slow asynchronous work still counts against the limit.
                var result = await taskFunction().ConfigureAwait(false);
                return result;
            }
            finally
            {
                // Runs whether the task succeeds, faults or is canceled, so a failing task never
                // keeps a slot.
                semaphore.Release();
            }
        }

        /// <summary>
        /// This method runs your method simultaneously with a maximum concurrency level.
        /// </summary>
        /// <param name="taskFunction"></param>
        /// <param name="cancellationToken">can be used to stop the wait for the slot to run the task.</param>
        /// <returns>
        /// The taskFunction Task
        /// </returns>
        public async Task Run(Func<Task> taskFunction, CancellationToken cancellationToken = default)
        {
            // Same rule as the typed overload: a canceled wait takes no slot and so needs no
            // release.
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                await taskFunction().ConfigureAwait(false);
            }
            finally
            {
                // Gives the slot back on every outcome of the awaited task.
                semaphore.Release();
            }
        }
    }

    /// <summary>
    /// EventArgs passed to handlers of the <see cref="ComputationRunner.TimeoutExceeded"/> event.
    /// </summary>
    public class TimeoutExceededEventArgs : EventArgs
    {
        public TimeoutExceededEventArgs(TimeSpan timeSpan, TimeSpan timeout)
        {
            TimeSpan = timeSpan;
            Timeout = timeout;
        }


        /// <summary>
        /// Time taken by the computation to complete or be halted by the <see cref="ComputationRunner"/>
        /// </summary>
        public TimeSpan TimeSpan { get; private set; }

        /// <summary>
        /// Time out value set for the initial test
        /// </summary>
        public TimeSpan Timeout { get; private set; }
    }

}
