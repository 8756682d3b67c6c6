/*
 * Counts permits for asynchronous callers: WaitAsync takes a permit or queues a pending task, and
 * Release either hands a permit to the oldest queued waiter or returns it to the count. For
 * example, with initialCount 2, two waits complete at once, a third waits, and one Release
 * completes it while the count stays 0.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Telvonex.Core.Threading
{
    public class AsyncSemaphore
    {
        private int currentCount;

        private readonly Queue<TaskCompletionSource<bool>> waiters = new Queue<TaskCompletionSource<bool>>();

        public AsyncSemaphore(int initialCount)
        {
            Parameter.Requires(initialCount > 0);

            this.currentCount = initialCount;
        }


        public Task WaitAsync()
        {
            Task task;

            // The waiters queue doubles as the lock object guarding currentCount.
            lock (this.waiters)
            {
                if (this.currentCount > 0)
                {
                    this.currentCount--;
                    task = Task.CompletedTask;
                }
                else
                {
                    var waiter = new TaskCompletionSource<bool>(
                                TaskCreationOptions.RunContinuationsAsynchronously);
                    this.waiters.Enqueue(waiter);
                    task = waiter.Task;
                }
            }

            return task;
        }

        public void Release()
        {
            TaskCompletionSource<bool> toRelease = null;

            lock (this.waiters)
            {
                if (this.waiters.Count > 0)
                {
                    toRelease = this.waiters.Dequeue();
                }
                else
                {
                    // Nothing caps the count, so extra Release calls raise it above initialCount.
                    this.currentCount++;
                }
            }

            // Complete outside of lock
            if (toRelease != null)
            {
                toRelease.SetResult(true);
            }
        }
    }
}
