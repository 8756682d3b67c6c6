using Telvonex.RemoteAccess.Net;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.PeerToPeer
{
    /// <summary>
    /// Service for negotiating peer to peer data with remote host
    /// </summary>
    internal interface INegotiationService
    {
        /// <summary>
        /// The exchange is bounded by both the timeout and ct.
        /// </summary>
        Task<PeerToPeerResponse> ExchangePeerToPeerDataAsync(PeerToPeerClientData clientPeerToPeerData, TimeSpan timeout, CancellationToken ct);
    }
}
