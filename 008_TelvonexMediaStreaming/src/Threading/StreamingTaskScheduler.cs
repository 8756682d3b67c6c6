/*
 * Runs tasks on dedicated background threads instead of the thread pool. Each queued task starts
 * one new thread, which dequeues and runs one task from a shared FIFO queue. After Dispose, new
 * tasks are not queued, and threads that have not yet dequeued exit without running anything.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.Threading
{
    /// <summary>
    /// Task scheduler that runs each scheduled task on its own background thread, avoiding the thread pool.
    /// </summary>
    internal sealed class StreamingTaskScheduler : TaskScheduler, IDisposable
    {
        private const string PoolName = "StreamPool";

        private readonly ConcurrentQueue<Task> queuedTasks = new ConcurrentQueue<Task>();
        private readonly object syncRoot = new object();

        private bool isDisposed;

        public void Dispose()
        {
            lock (this.syncRoot)
            {
                if (this.isDisposed)
                    return;

                this.isDisposed = true;
            }
        }

        protected override void QueueTask(Task task)
        {
            lock (this.syncRoot)
            {
                if (this.isDisposed)
                    return;
            }

            // The task is enqueued before the thread starts, so the worker's dequeue finds one.
            // That thread may run an earlier-queued task rather than this one.
            this.queuedTasks.Enqueue(task);
            this.StartThread();
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // Never inlines, so scheduled tasks always run on one of this scheduler's threads
            // rather than on the waiting caller's.
            return false;
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (this.syncRoot)
                return this.queuedTasks.ToArray();
        }

        private void StartThread()
        {
            Thread thread = new Thread(this.WorkerThread) {IsBackground = true};
            // The name uses the new thread's own managed id, which is available before it starts.
            thread.Name = String.Format(CultureInfo.InvariantCulture, "{0}_{1}", thread.ManagedThreadId, PoolName);
            thread.Start();
        }

        private void WorkerThread()
        {
            lock (this.syncRoot)
            {
                if (this.isDisposed)
                    return;
            }

            Task task;
            bool result = this.queuedTasks.TryDequeue(out task);
            Asserter.Requires(result);
            this.TryExecuteTask(task);
        }
    }
}
