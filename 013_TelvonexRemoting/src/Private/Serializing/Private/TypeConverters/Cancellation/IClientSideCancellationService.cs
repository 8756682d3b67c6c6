/*
 * Registers a cancellation token for a remote URI and returns a CancellationId for it.
 */
using Telvonex.Remoting.Common;
using System.Threading;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Cancellation
{
    interface IClientSideCancellationService
    {
        CancellationId RegisterCancellationToken(CancellationToken ct, RemoteUri remoteUri);
    }
}
