using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>
    /// A signal that releases exactly one waiter per Set, in FIFO order. A Set with no waiters is
    /// remembered once and consumed by the next WaitAsync.
    /// </summary>
    public class AsyncAutoResetEvent
    {
        private readonly object syncRoot = new object();
        private readonly List<TaskCompletionSource<object>> waiters = new List<TaskCompletionSource<object>>();

        private bool isSet;

        /// <summary>
        /// Cancelling the token fails only a wait that is still queued; a wait that has already
        /// been released is not affected.
        /// </summary>
        public Task WaitAsync(CancellationToken ct)
        {
            lock (syncRoot)
            {
                // if Set() has already been called, we can return a
                // Completed task. In this case, we set
                // isSet back to false again.
                if (this.isSet)
                {
                    this.isSet = false;
                    return Task.CompletedTask;
                }

                // if Set() has not yet been called, we need to
                // create a completion object that gets notified
                // when the event is signaled.
                var waiter = new TaskCompletionSource<object>(
                            TaskCreationOptions.RunContinuationsAsynchronously
                        );
                this.waiters.Add(waiter);

                // register a handler that will transition the
                // task to a cancelled state if a cancel is
                // requested.
                var ctr = ct.Register(
                        () => CancellationRequested(waiter)
                    );

                // Once the task has completed, unregister the
                // cancellation request notification.
                return waiter.Task
                    .Then(() =>
                        ctr.Dispose()
                    );
            }
        }

        public void Set()
        {
            // we'll need to release
            // at most one waiter, and we
            // need a temporary to hold it in
            // because of thread safety
            TaskCompletionSource<object> toRelease = null;

            lock (this.syncRoot)
            {
                if (this.waiters.Count > 0)
                {
                    // if we have waiters, that
                    // means that Set was called
                    // in response to an event.
                    // In this case, we want to
                    // release one waiter, but we
                    // do not want to flag the
                    // event as signaled.
                    toRelease = this.waiters[0];
                    this.waiters.RemoveAt(0);
                }
                else
                {
                    // if we didn't have a waiter,
                    // we want to flag the event
                    // as having been signaled in
                    // advance. We can do this
                    // because it is an auto-reset
                    // event.
                    this.isSet = true;
                }
            }

            // if we found a waiter above,
            // signal it so it can
            // continue processing
            if (null != toRelease)
            {
                // Completed outside the lock. Continuations run asynchronously, so waiter code
                // never runs under this lock.
                toRelease.SetResult(null);
            }
        }

        private void CancellationRequested(TaskCompletionSource<object> waiter)
        {
            bool found;

            lock (this.syncRoot)
            {
                // The waiter is removed under the lock, so a racing Set and cancellation cannot
                // both complete it.
                found = this.waiters.Remove(waiter);
            }

            if (found)
            {
                waiter.SetCanceled();
            }
        }
    }
}
