using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Telvonex.Core.Threading
{
    /// <summary>
    /// Represents a <see cref="TaskScheduler"/> that will use an adaptable number of threads
    /// to execute <see cref="Task"/> instances. This is achieved when when there is not enough
    /// available threads to execute all queued tasks, a new thread will be started if and only
    /// if maximum number of threads have not been reached (<see cref="MaxNumberOfThreads"/>).
    /// </summary>
    public sealed class AdaptablePoolOfThreadsTaskScheduler : TaskScheduler, IDisposable
    {
        // Terminate threads after the idle timeout has been exceeded. This amount of time must be quite large,
        // to avoid shutting down threads unnecessarily; especially during testing and debugging.
        private static readonly TimeSpan LingeringTimeout = TimeSpan.FromSeconds(25);

        // Get to know if current threads are owned by the current task scheduler
        private static readonly ThreadLocal<bool> IsWorkerThreadPoolThread = new ThreadLocal<bool>();

        // Add a time delay before a new worker thread is started, due to
        // we need to give started workers an opportunity to take time. If we don't
        // wait, we might start a new thread, which is unncessary at that time.
        private static readonly TimeSpan TaskQueuedTimeout = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// Used only to name worker threads; when null, threads keep no name.
        /// </summary>
        private readonly string _poolName;

        /// <summary>
        /// Guards the queue, the pending-thread list, the closed flag, the lingering flag and
        /// ThreadCount, and serves as the monitor that idle workers wait on and that QueueTask and
        /// Dispose pulse.
        /// </summary>
        private readonly object _syncRoot = new object();

        /// <summary>
        /// Starts at one so that Dispose can signal its own count and then wait until every worker
        /// has signalled on exit; each started thread adds one.
        /// </summary>
        private readonly CountdownEvent _threadCountEvent = new CountdownEvent(1);

        /// <summary>
        /// Allows only one delayed lingering check to be outstanding at a time, so idle workers do
        /// not each schedule their own wake-up.
        /// </summary>
        private bool _isLingeringCheckScheduled;

        private bool _isSchedulerClosed;

        private Queue<Task> _queuedTasks = new Queue<Task>();

        /// <summary>
        /// One entry per idle (pending) thread, holding the time it became idle, oldest first. The
        /// count of this list is how many threads are free to take work.
        /// </summary>
        private LinkedList<DateTime> _timesOfPendingThreadsLingering = new LinkedList<DateTime>();

        private int _maxNumberOfThreads;

        private int _minNumberOfThreads;

        /// <summary>
        /// Initialize a new instance of an <see cref="AdaptablePoolOfThreadsTaskScheduler"/>
        /// </summary>
        /// <param name="minNumberOfThreads">Threshold value that determines how aggresive new thread is started, the
        /// lower the value, the quicker new thread are started</param>
        /// <param name="maxNumberOfThreads">Maximum number of threads allowed to be started at a time</param>
        public AdaptablePoolOfThreadsTaskScheduler(int minNumberOfThreads = 10, int maxNumberOfThreads = 1024, string poolName = null)
        {
            _minNumberOfThreads = minNumberOfThreads;
            _maxNumberOfThreads = maxNumberOfThreads;
            _poolName = poolName;
        }

        public AdaptablePoolOfThreadsTaskScheduler(string poolName) : this(10, 1024, poolName)
        {
        }

        /// <summary>
        /// Gets the maximum concurrency level this <see cref="TaskScheduler"/> is able to support.
        /// </summary>
        public override int MaximumConcurrencyLevel => MaxNumberOfThreads;

        /// <summary>
        /// Gets the total number of threads, started by this instance
        /// </summary>
        public int ThreadCount { get; private set; }

        /// <summary>
        /// Gets the maximum number of threads, ever watermarked by this instance, at any point in time.
        /// </summary>
        public int PeakThreadCount { get; private set; }

        /// <summary>
        /// Gets or sets the maximum number of threads unlike <see cref="MaximumConcurrencyLevel"/>, can be
        /// set anywhere in the lifetime of the <see cref="AdaptablePoolOfThreadsTaskScheduler"/> object.
        /// </summary>
        public int MaxNumberOfThreads
        {
            get
            {
                return _maxNumberOfThreads;
            }
            set
            {
                // Setting a maximum below the current minimum is rejected, so min <= max holds
                // after any setter call.
                Parameter.Requires(value > 0);
                Parameter.Requires(value >= MinNumberOfThreads);

                _maxNumberOfThreads = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum number of threads unlike <see cref="MaxNumberOfThreads"/>, can be
        /// set anywhere in the lifetime of the <see cref="AdaptablePoolOfThreadsTaskScheduler"/> object.
        /// </summary>
        public int MinNumberOfThreads
        {
            get
            {
                return _minNumberOfThreads;
            }
            set
            {
                // Setting a minimum above the current maximum is rejected. The constructor does
                // not run these checks.
                Parameter.Requires(value > 0);
                Parameter.Requires(value <= MaxNumberOfThreads);

                _minNumberOfThreads = value;
            }
        }

        /// <summary>
        /// Shut down the scheduler it means after the running task finish. Any waiting lingered threads
        /// will be unlocked and then terminate itself. This method will block and wait for all locked
        /// threads to be unlocked and then terminate.
        /// </summary>
        public void Dispose()
        {
            // Only the first Dispose call does the shutdown work; later calls return early.
            lock (_syncRoot)
            {
                if (_isSchedulerClosed)
                {
                    return;
                }

                _isSchedulerClosed = true;
                // Wakes every idle worker so that each one sees the closed flag and exits.
                Monitor.PulseAll(_syncRoot);
            }

            // Releases the initial count of one, so that Wait returns once all workers have
            // signalled.
            _threadCountEvent.Signal();
            _threadCountEvent.Wait();
            _threadCountEvent.Dispose();

            // These are nulled only after all workers have exited, so no worker can touch them
            // afterwards.
            _queuedTasks = null;
            _timesOfPendingThreadsLingering = null;
        }

        protected override void QueueTask(Task task)
        {
            lock (_syncRoot)
            {
                if (_isSchedulerClosed)
                {
                    // Tasks queued after Dispose are dropped without ever being run.
                    return;
                }

                _queuedTasks.Enqueue(task);
                // Wakes one idle worker, if any. A new thread is started only when there is no
                // idle worker left to take the task.
                Monitor.Pulse(_syncRoot);

                StartThreadIfNeeded();
            }

        }

        /// <summary>
        /// Gets for <see cref="System.Diagnostics.Debugger" /> the list of scheduled <see cref = "Task" />
        /// instances for this <see cref = "AdaptablePoolOfThreadsTaskScheduler" />.
        /// </summary>
        /// <returns>An enumerable, that contains the <see cref="Task"/> instances assigned to this scheduler.</returns>
        protected sealed override IEnumerable<Task> GetScheduledTasks()
        {
            lock (_syncRoot)
            {
                // Returns a snapshot so that the debugger does not enumerate the live queue while
                // other threads change it.
                return _queuedTasks.ToArray();
            }
        }
        
        /// <summary>
        /// Determines if a task can be executed inline, usually called by
        /// the .Net task framework.
        /// </summary>
        /// <param name="task">Task to be executed</param>
        /// <param name="taskWasPreviouslyQueued">Is task previously queed?</param>
        /// <returns><see langname="true" /> if scheuduler can take the task, otherwise <see langname="false" /></returns>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // Make sure the task is being executed by this scheduler.
            return IsWorkerThreadPoolThread.Value && TryExecuteTask(task);
        }

        /// <summary>
        /// Must be called while holding _syncRoot, because it reads and changes shared state.
        /// </summary>
        private void StartThreadIfNeeded()
        {
            if (this._isSchedulerClosed 
                || this.IsQueueEmpty() 
                || this.AreAvailablePendingThreads() 
                || this.IsReachedMaxNumberOfStartedThreads())
            {
                return;
            }

            // Below the minimum, a thread starts at once. Above it, the start is delayed, so a
            // burst of work does not create threads that a finishing worker could have covered.
            if (ThreadCount < MinNumberOfThreads)
            {
                // Start a new thread 
                this.StartWorkerThread();
            }
            else
            {
                // Let's introduce a wait period before starting a new thread so that
                // the TP has an opportunity to increase very quickly. If multiple consumers
                // are queueing work on the partitioner, then, one delay task will sufficiently
                // satisfy their needs almost immediately.
                TaskBuilder
                    .Delay(TaskQueuedTimeout)
                    .Then(() =>
                        this.DelayedStartThreadIfNeeded());
            }
        }

        /// <summary>
        /// Runs after the delay, outside the original lock, so every condition is checked again
        /// before a thread is started.
        /// </summary>
        private void DelayedStartThreadIfNeeded()
        {
            lock (this._syncRoot)
            {
                if (this._isSchedulerClosed 
                    || this.IsQueueEmpty() 
                    || this.AreAvailablePendingThreads() 
                    || this.IsReachedMaxNumberOfStartedThreads())
                {
                    return;
                }

                this.StartWorkerThread();
            }
        }

        private void StartWorkerThread()
        {
            var thread = new Thread(this.WorkerThread)
                             {
                                 IsBackground = true // processing should not block process exit
                             };

            if (_poolName != null)
            {
                thread.Name = $"{thread.ManagedThreadId}_{_poolName}";
            }

            // Counted before the thread starts, so a later StartThreadIfNeeded inside the same
            // lock already sees the new thread.
            this.ThreadCount++;
            this.PeakThreadCount = Math.Max(this.ThreadCount, this.PeakThreadCount);

            // Add pending time for the tracking when looking for thread that have exceeded
            // the SlackPeriod
            this._timesOfPendingThreadsLingering.AddLast(GetCurrentTime());

            // Joins the new thread to the Dispose countdown. This runs before Start, so Dispose
            // cannot finish waiting without it.
            this._threadCountEvent.TryAddCount();

            thread.Start();
        }

        private void WorkerThread()
        {
            try
            {
                // The first pass skips adding a pending entry, because StartWorkerThread already
                // added one for this thread.
                var isFirstTime = true;
                var exitThread = false;

                // Marks this thread as a pool worker so that TryExecuteTaskInline accepts inlining
                // only here.
                IsWorkerThreadPoolThread.Value = true;

                while (true)
                {
                    Task task;

                    lock (this._syncRoot)
                    {
                        // Register as a pending thread, when a thread enters the critical
                        // block, if first time is false
                        if (!isFirstTime)
                        {
                            _timesOfPendingThreadsLingering.AddLast(GetCurrentTime());
                        }

                        isFirstTime = false;

                        // Wait until there is a signal to terminate the thread and until slack period
                        // has been exceeded, so that the thread can terminate
                        while (this._queuedTasks.Count == 0 && !this._isSchedulerClosed && !exitThread)
                        {
                            // Must run under the lock before each Wait, so that a lingering check
                            // can be scheduled to wake this thread later.
                            BeforeWaiting();

                            Monitor.Wait(_syncRoot);

                            // On a wake-up with no work, this decides whether the thread has idled
                            // too long and should exit.
                            exitThread = AfterWaiting();
                        }

                        // Thread has been dispose or need to exit thread, remove
                        // thread from pending threads
                        if (this._isSchedulerClosed || exitThread)
                        {
                            // Removes the oldest entry rather than this thread's own. Only the
                            // count matters, and the oldest time drives the next timeout check.
                            this._timesOfPendingThreadsLingering.RemoveFirst();
                            return;
                        }

                        // Remove work item and then register as active thread
                        task = this._queuedTasks.Dequeue();

                        // This thread is now the most recently active thread.
                        this._timesOfPendingThreadsLingering.RemoveLast();
                    }

                    // Try to execute task belonging to this scheduler
                    this.TryExecuteTask(task);
                }
            }
            finally
            {
                lock (this._syncRoot)
                {
                    // Runs on every exit path, including an exception from TryExecuteTask, so
                    // ThreadCount and the countdown stay balanced.
                    this.ThreadCount--;
                }

                this._threadCountEvent.Signal();
            }
        }

        /// <summary>
        /// Must be called while holding _syncRoot. It does nothing unless there are more threads
        /// than the minimum.
        /// </summary>
        private void BeforeWaiting()
        {
            // If we exceed the minimum thread count i.e. we are in lingering mode, and if
            // there are now more waiting threads than the minimum threads, schedule a
            // thread to tell us to exit.
            if (this.ThreadCount <= this.MinNumberOfThreads)
            {
                return;
            }

            var currentTime = GetCurrentTime();

            if (!this._isLingeringCheckScheduled && this._timesOfPendingThreadsLingering.Count > this.MinNumberOfThreads)
            {
                // We know the oldest thread will exceed the lingering timeout at some point. Schedule a
                // callback for that time (or now if it's already exceeded). Unblocking the thread eventually
                // will cause it to exit.

                // We need the difference now because the delay will have occurred.
                var slackPeriod = currentTime - this._timesOfPendingThreadsLingering.First();
                // Example: if the oldest thread has been idle for 10 s, the check is scheduled
                // after 15 s. A negative value means the timeout has already passed, so the check
                // runs at once. A value above the timeout can only come from the clock going
                // backwards, so it is capped.
                var timeLeftToLinger = LingeringTimeout - slackPeriod;

                if (timeLeftToLinger > LingeringTimeout)
                {
                    timeLeftToLinger = LingeringTimeout;
                }

                if (timeLeftToLinger < TimeSpan.Zero)
                {
                    timeLeftToLinger = TimeSpan.Zero;
                }

                this._isLingeringCheckScheduled = true;

                this.ScheduleLingeredCheck(timeLeftToLinger);
            }
        }

        /// <summary>
        /// The callback clears the flag and pulses one waiter, which then runs AfterWaiting. The
        /// next waiter to call BeforeWaiting can schedule another check.
        /// </summary>
        private void ScheduleLingeredCheck(TimeSpan timeLeftToLinger)
        {
            TaskBuilder
                .Delay(timeLeftToLinger)
                .Then(() =>
                {
                    lock (this._syncRoot)
                    {
                        this._isLingeringCheckScheduled = false;
                        Monitor.Pulse(this._syncRoot);
                    }
                });
        }

        /// <summary>
        /// The thread exits when there are more idle threads than the minimum and the oldest has
        /// idled past the timeout. A negative elapsed time, from the clock going backwards, also
        /// counts as timed out.
        /// </summary>
        private bool AfterWaiting()
        {
            var minServerThreads = this.MinNumberOfThreads;
            var currentTime = GetCurrentTime();

            // Now see if we should exit this thread due to lingering.
            if (this._timesOfPendingThreadsLingering.Count > minServerThreads)
            {
                var elapsedPeriod = currentTime - this._timesOfPendingThreadsLingering.First();
                if (elapsedPeriod >= LingeringTimeout || elapsedPeriod < TimeSpan.Zero)
                {
                    // Passes the wake-up on to another idle thread, so that a further surplus
                    // thread can also check whether it should exit.
                    Monitor.Pulse(this._syncRoot);
                    return true;
                }
            }

            return false;
        }

        private static DateTime GetCurrentTime()
        {
            return DateTime.UtcNow;
        }

        private bool IsReachedMaxNumberOfStartedThreads()
        {
            return this.ThreadCount >= this.MaxNumberOfThreads;
        }

        private bool AreAvailablePendingThreads()
        {
            // True when the idle threads outnumber the queued tasks. Example: 3 idle threads and 2
            // queued tasks leave one free thread, so no new thread is needed.
            return this._timesOfPendingThreadsLingering.Count - this._queuedTasks.Count > 0;
        }

        private bool IsQueueEmpty()
        {
            return _queuedTasks.Count == 0;
        }
    }
}
