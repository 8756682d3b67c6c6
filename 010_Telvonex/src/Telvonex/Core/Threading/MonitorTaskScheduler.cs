/*
 * Wraps another task scheduler, TaskScheduler.Default when none is given, to time tasks and raise
 * events when a task waited too long in the queue or ran too long. QueueTask records each task
 * with its UTC enqueue time and starts one RunQueuedTask delegate on the wrapped scheduler. That
 * delegate dequeues the oldest record, checks the wait, runs the task and then checks the run
 * time. Both events are raised synchronously on the worker thread that runs the task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    public class MonitorTaskScheduler : TaskScheduler
    {
        private class TaskItem
        {
            public Task Task { get; set; }
            public DateTime EnqueueTime { get; set; }
        }

        private static readonly TimeSpan DefaultRunTaskTimeout = TimeSpan.FromMilliseconds(100);
        private static readonly TimeSpan DefaultQueueTaskTimeout = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Static, so it is true on a thread while any instance of this class is running a task
        /// there.
        /// </summary>
        private static readonly ThreadLocal<bool> IsSchedulerThread = new ThreadLocal<bool>();

        private readonly TaskScheduler monitoredTaskScheduler;
        private readonly ConcurrentQueue<TaskItem> queuedTasks = new ConcurrentQueue<TaskItem>();

        public MonitorTaskScheduler(TaskScheduler monitoredTaskScheduler = null)
        {
            this.monitoredTaskScheduler = monitoredTaskScheduler ?? Default;
            RunTaskTimeout = DefaultRunTaskTimeout;
            QueueTaskTimeout = DefaultQueueTaskTimeout;
        }


        public event EventHandler<TimeoutExceededEventArgs> RunTaskTimeoutExceeded;

        public event EventHandler<TimeoutExceededEventArgs> QueueTaskTimeoutExceeded;


        public TimeSpan RunTaskTimeout { get; set; }

        public TimeSpan QueueTaskTimeout { get; set; }


        protected override void QueueTask(Task task)
        {
            EnqueueTask(task);
            Task.Factory.StartNew(RunQueuedTask, CancellationToken.None, task.CreationOptions, monitoredTaskScheduler);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // Inlining is allowed only on such a thread; from anywhere else the task goes through
            // the queue and is timed.
            return IsSchedulerThread.Value && TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return queuedTasks.ToArray().Select(taskItem => taskItem.Task);
        }

        protected virtual void OnRunTaskTimeoutExceeded(TimeSpan runningTime)
        {
            RunTaskTimeoutExceeded?.Invoke(this, new TimeoutExceededEventArgs(runningTime, RunTaskTimeout));
        }

        protected virtual void OnQueueTaskTimeoutExceeded(TimeSpan queuedTime)
        {
            QueueTaskTimeoutExceeded?.Invoke(this, new TimeoutExceededEventArgs(queuedTime, QueueTaskTimeout));
        }


        private void EnqueueTask(Task task)
        {
            var taskItem = new TaskItem
            {
                Task = task,
                EnqueueTime = DateTime.UtcNow
            };

            queuedTasks.Enqueue(taskItem);
        }

        private void RunQueuedTask()
        {
            // Takes the oldest record, which is not necessarily the task whose QueueTask started
            // this delegate.
            if (!queuedTasks.TryDequeue(out var taskItem))
            {
                return;
            }

            // LongRunning tasks are run untimed, and the thread flag stays off while they run.
            if (IsLongRunning(taskItem.Task))
            {
                TryExecuteTask(taskItem.Task);
                return;
            }

            var startTime = DateTime.UtcNow;
            // Uses strict greater-than: with a 100 ms timeout, a task started 150 ms after queuing
            // raises the event with 150 ms and 100 ms, but a wait of exactly 100 ms raises
            // nothing.
            CheckQueuedTime(startTime, taskItem.EnqueueTime);

            IsSchedulerThread.Value = true;
            TryExecuteTask(taskItem.Task);
            IsSchedulerThread.Value = false;

            // startTime was taken before the queue check, so time spent in
            // QueueTaskTimeoutExceeded handlers counts as running time.
            CheckRunningTime(DateTime.UtcNow, startTime);
        }

        private static bool IsLongRunning(Task task)
        {
            return task.CreationOptions.HasFlag(TaskCreationOptions.LongRunning);
        }

        private void CheckQueuedTime(DateTime currentTime, DateTime enqueueTime)
        {
            var queuedTime = currentTime - enqueueTime;
            if (queuedTime > QueueTaskTimeout)
            {
                OnQueueTaskTimeoutExceeded(queuedTime);
            }
        }

        private void CheckRunningTime(DateTime currentTime, DateTime startTime)
        {
            var runningTime = currentTime - startTime;
            if (runningTime > RunTaskTimeout)
            {
                OnRunTaskTimeoutExceeded(runningTime);
            }
        }
    }
}
