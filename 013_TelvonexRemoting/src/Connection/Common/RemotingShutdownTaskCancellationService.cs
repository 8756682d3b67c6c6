/*
 * Owns one CancellationTokenSource whose token is shared by every caller of GetToken.
 * CancelAllTasks cancels it for all of them at once, and a registered callback writes a debug line
 * when that happens.
 */
using System.Threading;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Connection.Common
{
    [SingleInstance]
    internal class RemotingShutdownTaskCancellationService : IRemotingShutdownTaskCancellationService
    {
        private readonly CancellationTokenSource cts;

        public RemotingShutdownTaskCancellationService()
        {
            cts = new CancellationTokenSource();

            CancellationToken ct = cts.Token;
            ct.Register(() => Log.Debug("Token was cancelled"));
        }

        public void CancelAllTasks()
        {
            cts.Cancel();
        }

        public CancellationToken GetToken()
        {
            return cts.Token;
        }

        public void Dispose()
        {
            cts?.Dispose();
        }
    }
}
