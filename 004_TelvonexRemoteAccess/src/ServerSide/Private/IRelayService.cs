/*
 * Relays traffic for an ICE stream, starting from a received ICE message, with a flag for
 * peer-to-peer mode.
 */
using Telvonex.RemoteAccess.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.ServerSide.Private
{
    internal interface IRelayService
    {
        Task RelayAsync(IStreamWrapper iceStream, IceMessage iceMessage,bool isPeerToPeer,  CancellationToken ct);
    }
}
