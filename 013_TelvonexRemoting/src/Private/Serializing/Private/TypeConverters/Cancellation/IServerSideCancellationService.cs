/*
 * Produces a CancellationToken that stands in for a CancellationId coming from a remote URI.
 */
using Telvonex.Remoting.Common;
using System.Threading;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Cancellation 
{
    interface IServerSideCancellationService
    {
        CancellationToken GetCancellationTokenProxy(CancellationId id, RemoteUri remoteUri);
    }
}
