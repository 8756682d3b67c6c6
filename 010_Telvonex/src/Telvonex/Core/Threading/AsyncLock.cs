/*
 * Provides an asynchronous mutual-exclusion lock: LockAsync yields a Releaser, and disposing it
 * passes the lock on. A free lock is taken at once; otherwise the caller gets a pending task
 * queued in arrival order. Release hands the lock straight to the oldest waiter, so IsFree stays
 * false across the hand-off and turns true only when nobody waits.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Telvonex.Core.Threading
{
    public class AsyncLock
    {
        /// <summary>
        /// True only when no Releaser is outstanding and no queued waiter has been granted the
        /// lock.
        /// </summary>
        public bool IsFree { get; private set; } = true;

        private readonly object syncRoot = new object();
        private readonly List<TaskCompletionSource<IDisposable>> waiters = new List<TaskCompletionSource<IDisposable>>();

        public Task<IDisposable> LockAsync(CancellationToken ct)
        {
            lock (this.syncRoot)
            {
                if (this.IsFree)
                {
                    this.IsFree = false;
                    return Task.FromResult<IDisposable>(new Releaser(this));
                }

                // Created without RunContinuationsAsynchronously, which is why Release completes
                // it on the thread pool.
                var waiter = new TaskCompletionSource<IDisposable>();
                this.waiters.Add(waiter);

                // This registration is disposed only once the waiter completes, so the callback can
                // still fire after the lock was granted. It then finds no waiter and does nothing.
                var registration = ct.Register(
                        () => CancellationRequested(waiter)
                    );
                waiter.Task.ContinueWith(_ => registration.Dispose(), TaskScheduler.Default);

                return waiter.Task;
            }
        }

        private void CancellationRequested(TaskCompletionSource<IDisposable> waiter)
        {
            bool found;

            lock (this.syncRoot)
            {
                // Remove returns false once Release has already dequeued this waiter, so a granted
                // lock is never cancelled under its new owner.
                found = this.waiters.Remove(waiter);
            }

            if (found)
            {
                waiter.SetCanceled();
            }
        }

        private void Release()
        {
            TaskCompletionSource<IDisposable> toRelease = null;

            lock (this.syncRoot)
            {
                if (this.waiters.Count > 0)
                {
                    toRelease = this.waiters[0];
                    this.waiters.RemoveAt(0);
                }
                else
                {
                    this.IsFree = true;
                }
            }

            if (null == toRelease)
            {
                return;
            }

            // Completing on the thread pool keeps the new owner's continuations from running
            // inline on the thread that disposed the previous Releaser.
            ThreadPool.QueueUserWorkItem(
                    (o) =>
                        ((TaskCompletionSource<IDisposable>)o).SetResult(new Releaser(this)),
                    toRelease
                );
        }

        private class Releaser : IDisposable
        {
            private readonly AsyncLock creator;
            private bool isDisposed;

            internal Releaser(AsyncLock creator)
            {
                Parameter.RequiresNotNull(creator);
                this.creator = creator;
                this.isDisposed = false;
            }

            /// <summary>
            /// A repeated Dispose on the same Releaser returns early, so one grant releases the
            /// lock only once.
            /// </summary>
            public void Dispose()
            {
                if (isDisposed)
                {
                    return;
                }

                this.creator.Release();
                this.isDisposed = true;
            }
        }
    }
}
