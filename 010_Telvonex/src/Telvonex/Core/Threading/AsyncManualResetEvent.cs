using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>
    /// Once Set is called, it stays signalled and every WaitAsync completes at once until Reset is
    /// called.
    /// </summary>
    public class AsyncManualResetEvent
    {
        private readonly object syncRoot = new object();
        private readonly List<TaskCompletionSource<object>> waiters = new List<TaskCompletionSource<object>>();

        private bool isSet;

        public Task WaitAsync(CancellationToken ct)
        {
            lock (syncRoot)
            {
                // if Set() has already been called, we can return a
                // Completed task. In this case, there is nothing to do.
                if (this.isSet)
                {
                    return Task.CompletedTask;
                }

                // if Set() has not yet been called, create a
                // completion object that gets notified when
                // the event is signaled.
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
                return waiter.Task.Then(
                        () => ctr.Dispose()
                    );
            }
        }

        public void Set()
        {
            IList<TaskCompletionSource<object>> toRelease;

            lock (this.syncRoot)
            {
                this.isSet = true;
                // The waiters are copied and cleared under the lock, and completed outside it.
                toRelease = this.waiters.ToArray();
                this.waiters.Clear();
            }

            foreach (var item in toRelease)
            {
                item.SetResult(null);
            }
        }

        public void Reset()
        {
            lock (this.syncRoot)
            {
                // Only future waits are affected; waiters already released stay completed.
                this.isSet = false;
            }
        }

        private void CancellationRequested(TaskCompletionSource<object> waiter)
        {
            bool found;

            lock (this.syncRoot)
            {
                found = this.waiters.Remove(waiter);
            }

            if (found)
            {
                waiter.SetCanceled();
            }
        }
    }
}
