/*
 * Supplies a CancellationToken through GetToken for tasks tied to remoting shutdown.
 */
using Telvonex.Core.DependencyInjection;
using System.Threading;

namespace Telvonex.Remoting.Private.Common
{
    internal interface IRemotingShutdownTaskCancellationTokenProvider
    {
        CancellationToken GetToken();
    }
}
