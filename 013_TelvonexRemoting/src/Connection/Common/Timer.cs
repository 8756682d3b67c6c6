/*
 * Delays and delayed callbacks tied to the remoting shutdown token, which the constructor reads
 * once, so a shutdown cancels pending delays.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Common
{
    internal class Timer : ITimer
    {
        private readonly CancellationToken ct;

        public Timer(IRemotingShutdownTaskCancellationTokenProvider remotingShutdownTaskCancellationTokenProvider)
        {
            ct = remotingShutdownTaskCancellationTokenProvider.GetToken();
        }

        public Task Delay(TimeSpan timeSpan)
        {
            return Task.Delay(timeSpan, ct);
        }

        public void TriggerAfter(TimeSpan timeSpan, Action triggerAction)
        {
            // The continuation is bound to ct, so triggerAction is skipped when shutdown cancels
            // ct before the action starts.
            Delay(timeSpan)
                .ContinueWith(t => triggerAction(), ct)
                .FailOnFaulted();
        }
    }
}
