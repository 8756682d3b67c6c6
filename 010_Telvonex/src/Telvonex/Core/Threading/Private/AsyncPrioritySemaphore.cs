/*
 * Limits concurrent work with a counting semaphore whose waiters are released by priority, handing
 * callers tasks to await. WaitAsync takes a free permit or parks a pending task in the high or
 * normal queue. Release passes its permit straight to the oldest high-priority waiter, then the
 * oldest normal one, and adds to the count only when nobody waits. All count and queue changes
 * happen under one lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.Threading;

namespace Telvonex.Core.Threading.Private
{
    internal class AsyncPrioritySemaphore
	{
		private uint currentCount;
		private readonly object syncRoot = new object();
		private readonly Queue<TaskCompletionSource<bool>> waitersHigh = new Queue<TaskCompletionSource<bool>>();
		private readonly Queue<TaskCompletionSource<bool>> waitersNormal = new Queue<TaskCompletionSource<bool>>();
		
		public AsyncPrioritySemaphore(uint initialCount)
		{
			this.currentCount = initialCount;
		}
		
		public Task WaitAsync(TaskPriority priority)
		{
			lock (this.syncRoot)
			{
				if (this.currentCount > 0)
				{
					this.currentCount--;
					// A shared, already completed task avoids allocating when a permit is free.
					return Completed;
				}
				else
				{
					var waiter = new TaskCompletionSource<bool>();
					switch (priority)
					{
						case TaskPriority.High:
							this.waitersHigh.Enqueue(waiter);
							break;
						case TaskPriority.Normal:
							this.waitersNormal.Enqueue(waiter);
							break;
						default:
							throw new ArgumentOutOfRangeException(nameof(priority));
					}
					return waiter.Task;
				}
			}
		}
		
		public void Release()
		{
			TaskCompletionSource<bool> waiterToUnleash = null;

            lock (this.syncRoot)
            {
                // When a waiter exists the count stays unchanged, because the permit moves
                // directly to that waiter.
                if (this.waitersHigh.Count > 0)
                {
                    waiterToUnleash = this.waitersHigh.Dequeue();
                }
                else if (this.waitersNormal.Count > 0)
                {
                    waiterToUnleash = this.waitersNormal.Dequeue();
                }
                else
                {
                    this.currentCount++;
                }
            }

            // Completion happens outside the lock and on the thread pool, so the awaiting code's
            // continuations do not run inline inside Release.
            if (waiterToUnleash != null)
            {
                ThreadPool.QueueUserWorkItem((o) => ((TaskCompletionSource<bool>)o).SetResult(true), waiterToUnleash);
            }
        }

        private static readonly Task Completed = Task.FromResult(true);
	}
}
