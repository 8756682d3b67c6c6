namespace Telvonex.Aiv.Windows.Logic.Private
{
    #region Using Directives

    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;

    #endregion

    /// <summary>
    /// One shared instance, so the concurrency cap applies across every caller in the process
    /// rather than per consumer.
    /// </summary>
    [SingleInstance]
    internal class HttpThrottler : IHttpThrottler
    {
        #region Constants

        // The throttler is implemented because we experienced a problem with connecting to a big amount of
        // devices. We did some tests and based on that we selected this parameter.
        // With the following value we didn't experience the problem.
        // The source of the issue is the huge amount of ephemeral TCP ports used and not closed properly
        // after the connection was finished. As a result we used up all the available port!
        // This value is set to a low enough value so there shouldn't have problems with ephemeral ports.
        private const int HttpMaxConcurrency = 50;

        /// <summary>
        /// Used instead of HttpMaxConcurrency on operating systems older than
        /// FirstVersionWithoutLimit, where half-open connections are limited.
        /// </summary>
        private const int HttpMaxConcurrencyWithHalfOpenConnectionLimit = 5;

        private static readonly Version FirstVersionWithoutLimit = new Version(6, 0, 6002, 17506);

        private static readonly TimeSpan LogInterval = TimeSpan.FromSeconds(6);

        #endregion

        #region Fields

        private readonly TaskThrottler taskThrottler;

        private int queuedTasks;

        private int runningTasks;

        #endregion

        #region Construction

        public HttpThrottler()
        {
            // The limit is read once at construction; it does not change while the process runs.
            this.taskThrottler = new TaskThrottler(GetThrottlerConcurrency());

            // The monitor loop never ends, so this task stays pending for the life of the
            // instance; a fault in it is not swallowed.
            this.MonitorNumberOfRequestsAsync().FailOnFaulted();
        }

        #endregion

        #region  Methods

        /// <summary>
        /// Core's TaskThrottler keeps one queue, so the priority is not passed on.
        /// </summary>
        public Task<TResult> ThrottleAsync<TResult>(Func<Task<TResult>> taskFunction, TaskPriority priority = TaskPriority.Normal)
        {
            return Log.Context(
                () =>
                    {
                        // Logged before queuing, so the queued count rises even if the task waits
                        // a long time for a slot.
                        this.LogQueuedTask(taskFunction);

                        return this.taskThrottler.Run(
                            async () =>
                                {
                                    // LogStartedTask runs only once a slot is granted; the finally
                                    // keeps the running count balanced even when the request
                                    // throws.
                                    try
                                    {
                                        this.LogStartedTask();
                                        return await taskFunction();
                                    }
                                    finally
                                    {
                                        this.LogFinishedTask();
                                    }
                                });
                    });
        }

        public Task ThrottleAsync(Func<Task> taskFunction, TaskPriority priority = TaskPriority.Normal)
        {
            return Log.Context(
                () =>
                    {
                        this.LogQueuedTask(taskFunction);

                        return this.taskThrottler.Run(
                            async () =>
                                {
                                    try
                                    {
                                        this.LogStartedTask();
                                        await taskFunction();
                                    }
                                    finally
                                    {
                                        this.LogFinishedTask();
                                    }
                                });
                    });
        }

        /// <summary>
        /// For example, an OS version of 6.0.6001 is below 6.0.6002.17506 and gets 5 concurrent
        /// requests, while 6.1 gets 50.
        /// </summary>
        private static int GetThrottlerConcurrency()
        {
            if (Environment.OSVersion.Version < FirstVersionWithoutLimit)
            {
                // https://docs.microsoft.com/en-us/dotnet/framework/misc/network-programming-in-wpfnet-framework-4-5#limited-number-of-half-open-connections-in-net-framework-45
                return HttpMaxConcurrencyWithHalfOpenConnectionLimit;
            }

            return HttpMaxConcurrency;
        }

        /// <summary>
        /// Counts are read without locking, so logged pairs are snapshots that may be slightly out
        /// of step with each other.
        /// </summary>
        private void LogFinishedTask()
        {
            Log.Trace(
                "Task finished - Queued tasks: {0}, Running tasks {1}",
                this.queuedTasks,
                Interlocked.Decrement(ref this.runningTasks));
        }

        private void LogQueuedTask(Func<Task> taskFunction)
        {
            Log.Trace("Queue task - Target: {0}, Method: {1}", taskFunction.Target, taskFunction.Method);
            Log.Trace(
                "Queued tasks: {0}, Running tasks {1}",
                Interlocked.Increment(ref this.queuedTasks),
                this.runningTasks);
        }

        private void LogStartedTask()
        {
            // Moves one task from queued to running; each start must be matched by exactly one
            // finish or the counts drift.
            Log.Trace(
                "Start task - Queued tasks: {0}, Running tasks {1}",
                Interlocked.Decrement(ref this.queuedTasks),
                Interlocked.Increment(ref this.runningTasks));
        }

        /// <summary>
        /// Logs every 6 seconds, but only while at least one request is running, so an idle tool
        /// stays quiet.
        /// </summary>
        private async Task MonitorNumberOfRequestsAsync()
        {
            while (true)
            {
                var numberOfRequests = this.runningTasks;
                if (numberOfRequests > 0)
                {
                    Log.Info(
                        "Number of ongoing HTTP requests: {0}, Queued: {1}",
                        numberOfRequests,
                        this.queuedTasks);
                }

                await Task.Delay(LogInterval);
            }
        }
    }

    #endregion
}
