using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Common
{
    /// <summary>
    /// Default implementation of the ITimer interface.
    /// </summary>
    internal class Timer : ITimer
    {
        /// <summary>
        /// The cancellation token that we use to cancel and continue to next one in case of an issue.
        /// </summary>
        private readonly CancellationToken ct;

        public Timer(IRemotingShutdownTaskCancellationTokenProvider remotingShutdownTaskCancellationTokenProvider)
        {
            ct = remotingShutdownTaskCancellationTokenProvider.GetToken();
        }

        /// <summary>
        /// Returns a task that completes after specified time span.
        /// </summary>
        /// <returns>The delay task.</returns>
        /// <param name="timeSpan">Time span.</param>
        public Task Delay(TimeSpan timeSpan)
        {
            // Cancelling the shutdown token ends the delay as canceled instead of completed.
            return Task.Delay(timeSpan, ct);
        }

        /// <summary>
        /// Invokes an action after the specified time span.
        /// </summary>
        /// <param name="timeSpan">Time span.</param>
        /// <param name="triggerAction">The action to be invoked.</param>
        public void TriggerAfter(TimeSpan timeSpan, Action triggerAction)
        {
            // The continuation gets the same token, so triggerAction is skipped after shutdown.
            // Exceptions thrown by triggerAction fault the continuation, which CrashOnFaulted
            // handles.
            Delay(timeSpan)
                .ContinueWith(t => triggerAction(), ct)
                .CrashOnFaulted();
        }
    }
}
