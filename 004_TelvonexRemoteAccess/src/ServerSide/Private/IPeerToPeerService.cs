/*
 * Attempts a peer-to-peer stream toward a remote external endpoint, starting from a TURN stream
 * and using control channel parameters within a timeout.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.ServerSide.Private
{
    internal interface IPeerToPeerService
    {
        Task<IStreamWrapper> TryConnectPeerToPeerAsync(IStreamWrapper turnStream, IPEndPoint remoteExternalEndPoint,
            ControlChannelParameters parameters, TimeSpan timeout, CancellationToken ct);
    }
}
