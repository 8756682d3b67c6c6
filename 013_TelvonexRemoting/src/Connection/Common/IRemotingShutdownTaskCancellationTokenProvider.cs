/*
 * Declares one parameterless method that returns a CancellationToken.
 */
using System.Threading;

namespace Telvonex.Remoting.Connection.Common
{
    internal interface IRemotingShutdownTaskCancellationTokenProvider
    {
        CancellationToken GetToken();
    }
}
