/*
 * Tries to open a direct TCP connection to a remote peer by simultaneous TCP hole punching,
 * instead of relying on the relay channel. The public entry point sends a deny message over the
 * relay channel when the remote address needs a proxy or shares this side's public address.
 * Otherwise it gets a local and a mapped endpoint from a STUN lookup and starts a listener on the
 * local port. It then starts a connect loop bound to that same port, sends the mapped endpoint to
 * the peer over the relay channel, and races the outbound connect against the inbound accept. The
 * winning stream gets server-side SSL. All steps share one linked cancellation source bounded by
 * the timeout, and timeouts and non-fatal errors end in null rather than an exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Common;
using Telvonex.RemoteAccess.Connection;
using Telvonex.RemoteAccess.Lookup;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.Turn.Net;
using Telvonex.Web.Threading;

namespace Telvonex.RemoteAccess.ServerSide.Private
{
    internal class PeerToPeerService : IPeerToPeerService
    {
        /// <summary>
        /// These named socket error codes are the only connect failures that stop the retry loop in
        /// TryConnectToPeerAsync; every other SocketException causes another attempt.
        /// </summary>
        private const int AlreadyConnectedErrorCode = 10056;
        private const int AddressInUseErrorCode = 10048;

        private readonly IRemoteAccessAcapProtocolService remoteAccessAcapProtocolService;
        private readonly IStunLookupService stunLookupService;
        private readonly IConnectThroughProxyService connectThroughProxyService;
        /// <summary>
        /// Factories rather than instances, so each attempt gets a fresh client, listener and
        /// stream wrapper; the listener factory takes the local port to listen on.
        /// </summary>
        private readonly Func<IReusableSocketTcpClient> tcpClientProvider;
        private readonly Func<int, ITcpListener> tcpListenerProvider;
        private readonly Func<Stream, IStreamWrapper> streamWrapperProvider;

        public PeerToPeerService(
            IRemoteAccessAcapProtocolService remoteAccessAcapProtocolService,
            IStunLookupService stunLookupService,
            IConnectThroughProxyService connectThroughProxyService,
            Func<IReusableSocketTcpClient> tcpClientProvider,
            Func<int, ITcpListener> tcpListenerProvider,
            Func<Stream, IStreamWrapper> streamWrapperProvider)
        {
            this.remoteAccessAcapProtocolService = remoteAccessAcapProtocolService;
            this.stunLookupService = stunLookupService;
            this.connectThroughProxyService = connectThroughProxyService;
            this.tcpClientProvider = tcpClientProvider;
            this.tcpListenerProvider = tcpListenerProvider;
            this.streamWrapperProvider = streamWrapperProvider;
        }

        /// <summary>
        /// Returns an SSL-secured direct stream, or null when p2p was denied, timed out or failed.
        /// When null comes back, the caller keeps using turnChannel.
        /// </summary>
        public async Task<IStreamWrapper> TryConnectPeerToPeerAsync(IStreamWrapper turnChannel, IPEndPoint remoteExternalEndPoint, ControlChannelParameters parameters, TimeSpan timeout, CancellationToken ct)
        {
            // The linked source fires when either the caller's token is canceled or the timeout
            // elapses. It is created outside the try, so an invalid timeout throws to the caller
            // instead of returning null.
            using (var peerToPeerCts = GetCancellationTokenSource(timeout, ct))
            {
                Log.Debug($"Using timeout p2p {timeout} specified by client");
                var peerToPeerCt = peerToPeerCts.Token;
                try
                {
                    Log.Info($"Try to connect peer-to-peer to {remoteExternalEndPoint} ...");

                    // A non-null proxy URI means the remote endpoint is only reachable through a
                    // proxy. The peer is told to stop by the deny message, which carries an
                    // unspecified endpoint.
                    if (connectThroughProxyService.GetUriToProxy(remoteExternalEndPoint) != null)
                    {
                        Log.Info($"Address {remoteExternalEndPoint} requires proxy, which prevents p2p");
                        await SendDenyPeerToPeerAsync(turnChannel, peerToPeerCt);
                        return null;
                    }

                    var addressData = await GetLocalAndExternalEndPointsAsync(parameters, peerToPeerCt);
                    var localEndPoint = addressData.LocalIpEndPoint;
                    var externalEndPoint = addressData.MappedEndPoint;

                    Log.Info($"LocalEndPoint: {localEndPoint}, PublicEndPoint: {externalEndPoint}");
                    Log.Info($"Try {localEndPoint} -> {externalEndPoint} -> {remoteExternalEndPoint}");
                    // Addresses are compared as text, ignoring ports. When both sides show the
                    // same public address, hole punching is not tried and the peer gets a deny
                    // message.
                    if (externalEndPoint.Address.ToString() == remoteExternalEndPoint.Address.ToString())
                    {
                        Log.Info($"Same external addresses {externalEndPoint} == {remoteExternalEndPoint}");
                        await SendDenyPeerToPeerAsync(turnChannel, peerToPeerCt);
                        return null;
                    }

                    // Both the raw timeout and the linked token are passed on: the timeout bounds
                    // the address message sent to the peer, and the token bounds the whole race.
                    var peerToPeerStream =
                        await TryPeerToPeerAsync(turnChannel, localEndPoint, externalEndPoint, remoteExternalEndPoint, timeout, peerToPeerCt);
                    if (peerToPeerStream != null)
                    {
                        Log.Debug($"Try set up peer-to-peer security with {remoteExternalEndPoint}");
                        // An SSL failure throws here, is caught by the handlers below, and the
                        // method then returns null.
                        await SecureStreamAsync(peerToPeerStream, parameters, peerToPeerCt);

                        Log.Info($"Connected peer-to-peer secure connection to {remoteExternalEndPoint}");
                        return peerToPeerStream;
                    }

                    Log.Info($"Not using peer-to-peer with {remoteExternalEndPoint}");
                }
                catch (OperationCanceledException)
                {
                    Log.Debug($"Timeout peer-to-peer attempt");
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Failed to connect peer-to-peer, {ex}");
                }
                finally
                {
                    // Always cancel hole punch if we get here.
                    // If we won, that means the other try got canceled.
                    // If we lost, the other try also got canceled by us.
                    peerToPeerCts.Cancel();
                }

                // Reached on every path that did not return a stream, including the deny,
                // cancellation and failure cases.
                Log.Info($"Failed to connect peer-to-peer with {remoteExternalEndPoint}");

                return null;
            }
        }

        /// <summary>
        /// Order matters: the listener is started before the connect loop and before the peer
        /// learns the external address, so an inbound connection from the peer finds a listening
        /// socket. If the peer message fails, the connect task is left running until the caller's
        /// finally cancels the shared source.
        /// </summary>
        private async Task<IStreamWrapper> TryPeerToPeerAsync(
            IStreamWrapper turnChannel,
            IPEndPoint localEndPoint,
            IPEndPoint externalEndPoint,
            IPEndPoint remoteExternalEndPoint,
            TimeSpan timeout,
            CancellationToken ct)
        {
            ITcpListener? listenerListener = null;
            try
            {
                // The listener uses the same local port that the connect loop binds to;
                // ReuseAddress set in StartHolePunchListener lets both share it.
                listenerListener = StartHolePunchListener(localEndPoint);

                var connectTask = TryHolePunchConnectAsync(localEndPoint, remoteExternalEndPoint, ct);

                // A false result means the peer was not told our external endpoint, so no race is
                // run and null is returned.
                var succeeded = await SendExternalAddressToRemotePeerAsync(turnChannel, externalEndPoint, timeout, ct);
                if (succeeded)
                {
                    var receiveTask = TryAcceptPeerToPeerAsync(listenerListener, ct);

                    return await GetFirstSuccessfullConnectionAsync(connectTask, receiveTask);
                }
            }
            finally
            {
                Close(listenerListener);
            }

            return null;
        }

        /// <summary>
        /// Stopping the listener is best effort: cancellation and disposal are expected while
        /// shutting down, and other non-fatal errors are only logged.
        /// </summary>
        private static void Close(ITcpListener? listenerListener)
        {
            try
            {
                listenerListener?.Stop();
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Closing");
            }
            catch (ObjectDisposedException)
            {
                Log.Debug("Closing");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"An error occurred closing, {ex.Message}");
            }
        }

        /// <summary>
        /// Both inputs catch their own failures and return null, so the result is null only when
        /// both sides fail.
        /// </summary>
        private static async Task<IStreamWrapper> GetFirstSuccessfullConnectionAsync(
            Task<IStreamWrapper> connectTask,
            Task<IStreamWrapper> receiveTask)
        {
            // Observe all exceptions. One will get logged down, other will be exposed with WhenAny.
            // The other will be unobserved but be observed by GetAwaiter.
            receiveTask.IgnoreErrors();

            connectTask.IgnoreErrors();
            // Both tasks had IgnoreErrors attached above, so the loser's fault is observed. Each
            // task also catches its own failures and returns null, so when the first side to finish
            // returns null the other side is awaited in turn.
            var winningTask = await Task.WhenAny(connectTask, receiveTask);
            Log.Debug(winningTask == connectTask ? "Connect succeded" : "Receive was accepted");

            // If connectTask finishes first with null, for example after a RemoteAccessException,
            // receiveTask is awaited and its stream (or null) is returned. If the winner holds a
            // stream, it is returned at once and the loser runs on until the shared token is
            // canceled.
            return await winningTask ?? await (winningTask == connectTask ? receiveTask : connectTask);
        }

        private static async Task SecureStreamAsync(IStreamWrapper peerToPeerStream, ControlChannelParameters parameters, CancellationToken ct)
        {
            // First() throws when no fingerprint is present; the outer non-fatal handler turns
            // that into a null result.
            var clientPublicFingerprint = parameters.ClientPublicFingerprints.First();
            var serverCertificate = parameters.ServerCertificate;
            // This side always takes the server role in SSL, whichever task won the race, so the
            // peer must act as the SSL client on the same stream.
            await peerToPeerStream.EnableServerSslAsync(serverCertificate, clientPublicFingerprint, ct);
        }

        private Task<bool> SendExternalAddressToRemotePeerAsync(
            IStreamWrapper turnChannel,
            IPEndPoint externalEndPoint,
            TimeSpan timeout,
            CancellationToken ct)
        {
            Log.Debug($"Respond with {externalEndPoint} for peer-to-peer");
            return remoteAccessAcapProtocolService.SendPeerToPeerMessageAsync(turnChannel, externalEndPoint, timeout, ct);
        }

        private Task<bool> SendDenyPeerToPeerAsync(IStreamWrapper turnChannel, CancellationToken ct)
        {
            // An Any address with port 0 is the deny signal, and it is sent with a zero timeout.
            var unspecifiedEndPoint = new IPEndPoint(IPAddress.Any, 0);
            Log.Debug($"Respond with deny peer-to-peer message, (address: {unspecifiedEndPoint})");
            return remoteAccessAcapProtocolService.SendPeerToPeerMessageAsync(turnChannel, unspecifiedEndPoint, TimeSpan.Zero, ct);
        }

        private ITcpListener StartHolePunchListener(IPEndPoint localEndPoint)
        {
            var tcpListener = tcpListenerProvider(localEndPoint.Port);
            // ReuseAddress must be set before Start, so the port can also be bound by the outbound
            // client in TryHolePunchConnectAsync.
            tcpListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            tcpListener.Start();
            return tcpListener;
        }

        private static CancellationTokenSource GetCancellationTokenSource(TimeSpan timeout, CancellationToken ct)
        {
            var peerToPeerCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            // CancelAfter throws ArgumentOutOfRangeException for negative timeouts other than an
            // infinite one.
            peerToPeerCts.CancelAfter(timeout);
            return peerToPeerCts;
        }

        private Task<PublicAddressData> GetLocalAndExternalEndPointsAsync(ControlChannelParameters parameters, CancellationToken ct)
        {
            var signalServerEndpoint = parameters.SignalServerEndpoint;
            // The STUN lookup against the signal server gives both the local endpoint used for
            // binding and the mapped endpoint that is sent to the peer.
            return stunLookupService.GetMappedAddressAsync(signalServerEndpoint, ct);
        }

        private async Task<IStreamWrapper> TryAcceptPeerToPeerAsync(ITcpListener tcpListener, CancellationToken ct)
        {
            try
            {
                // Only the first accepted connection is used; the listener is stopped later by
                // TryPeerToPeerAsync.
                var client = await tcpListener.AcceptTcpClientAsync()
                    .WithCancellation(_ => Task.CompletedTask, ct);

                Log.Debug($"Accepted peer-to-peer connection on {tcpListener.LocalIpEndpoint}");

                var stream = client.GetStream();
                return streamWrapperProvider(stream);
            }
            catch (OperationCanceledException ex)
            {
                Log.Debug($"End accepting from peer, {ex}");
            }
            catch (ObjectDisposedException ex)
            {
                Log.Debug($"End accepting from peer, {ex}");
            }
            catch (RemoteAccessException ex)
            {
                Log.Warn($"An error occurred while accepting from peer, {ex.Message}");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"An error occurred while accepting from peer, {ex}");
            }

            Log.Debug($"Close accepting from p2p on {tcpListener.LocalIpEndpoint}");
            return null;
        }

        /// <summary>
        /// Binds the client to the same local endpoint whose mapped address was sent to the peer,
        /// then retries connecting until it succeeds or an exception ends the loop. The client is
        /// closed only on failure; on success its stream belongs to the caller.
        /// </summary>
        private async Task<IStreamWrapper> TryHolePunchConnectAsync(IPEndPoint localEndPoint, IPEndPoint remoteExternalEndPoint, CancellationToken ct)
        {
            IReusableSocketTcpClient? tcpClient = null;
            try
            {
                Log.Debug($"Try to connect {localEndPoint} -> {remoteExternalEndPoint}");

                tcpClient = tcpClientProvider();

                tcpClient.Bind(localEndPoint);

                // No delay between attempts: each false result retries at once, and only
                // cancellation or a RemoteAccessException from TryConnectToPeerAsync breaks the
                // loop.
                while (!await TryConnectToPeerAsync(tcpClient, remoteExternalEndPoint, ct))
                {
                    Log.Debug($"Retry to connect {localEndPoint} -> {remoteExternalEndPoint}");
                }

                Log.Debug($"Connected {localEndPoint} -> {remoteExternalEndPoint}");
                return tcpClient.GetStream();
            }
            catch (OperationCanceledException)
            {
                Log.Debug($"End whole punch");
            }
            catch (ObjectDisposedException)
            {
                Log.Debug($"End whole punch");
            }
            catch (RemoteAccessException ex)
            {
                Log.Warn($"An error occurred while connecting to peer, {ex.Message}");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"An error occurred while connecting to peer, {ex}");
            }

            Log.Debug($"Close whole punch from {localEndPoint} to {remoteExternalEndPoint}");
            tcpClient?.Close();
            return null;
        }

        /// <summary>
        /// Returns true on connect and false for failures worth retrying. For example, a refused
        /// connection gives false and another attempt, while the already-connected or
        /// address-in-use codes become a RemoteAccessException that ends the hole punch.
        /// </summary>
        private static async Task<bool> TryConnectToPeerAsync(ITcpClient tcpClient, IPEndPoint remoteExternalEndPoint, CancellationToken ct)
        {
            try
            {
                await tcpClient.ConnectAsync(remoteExternalEndPoint, ct);
                return true;
            }
            catch (SocketException ex)
            {
                // The exception keeps the endpoint and the error code in its text, using
                // InvariantCulture so it does not depend on locale formatting.
                if (ex.ErrorCode == AlreadyConnectedErrorCode || ex.ErrorCode == AddressInUseErrorCode)
                {
                    throw new RemoteAccessException(
                        string.Format(CultureInfo.InvariantCulture, "Could not connect P2P. {0}. {1}: {2}", remoteExternalEndPoint, ex.ErrorCode, ex.Message), ex);
                }

                return false;
            }
            catch (RemoteAccessProxyException)
            {
                return false;
            }
        }
    }
}
