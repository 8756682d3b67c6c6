/*
 * Runs the server side of a TURN control channel. Start launches two loops. One writes an
 * allocation refresh and a permission request on the control stream every two minutes. The other
 * reads TURN messages from that stream. Each ConnectionAttempt read is handled on its own task: it
 * opens a separate TCP data connection to the signal server endpoint, binds it to the attempt's
 * connection id, upgrades it to server-side TLS and reads an ICE message. Traffic is then relayed
 * over a direct peer-to-peer stream when one can be made, otherwise over the TURN data stream.
 * Both loops share one cancellation token source, and cancelling it ends them both.
 */
namespace Telvonex.RemoteAccess.ServerSide.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.RemoteAccess.Net;
    using Telvonex.RemoteAccess.Turn;
    using Telvonex.RemoteAccess.Turn.Net;

    internal class ServerControlChannel : IServerControlChannel
    {
        /// <summary>
        /// Interval between refreshes; the first refresh is sent only after one full interval has
        /// passed since Start.
        /// </summary>
        private static readonly TimeSpan AllocationRefreshTime = TimeSpan.FromMinutes(2);
        /// <summary>
        /// Limit for setting up one data connection: the TCP connect, connection bind and TLS
        /// handshake together must finish within 30 seconds, or the linked token cancels them.
        /// </summary>
        private static readonly TimeSpan ConnectRelayDataTimeout = TimeSpan.FromSeconds(30);

        private readonly IServerNotifications serverNotifications;
        private readonly ITurnService turnService;
        private readonly IUsageReportService usageReportService;
        private readonly IRemoteAccessAcapProtocolService remoteAccessAcapProtocolService;
        /// <summary>
        /// Called once per connection attempt, so each attempt gets its own data connection client.
        /// </summary>
        private readonly Func<IDataConnectionTcpClient> tcpClientProvider;
        private readonly IRelayService relayService;
        private readonly IPeerToPeerService peerToPeerService;
        private readonly ControlChannelParameters parameters;
        private readonly NetworkCredential controlChannelCredentials;
        /// <summary>
        /// Shared by both loops started in Start; cancelled by Dispose or by a TURN error during
        /// refresh, and disposed only in CloseAsync.
        /// </summary>
        private readonly CancellationTokenSource cts;
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Taken from the parameters and owned from then on: CloseAsync disposes it and sets it to
        /// null, which the refresh loop checks before writing.
        /// </summary>
        private IStreamWrapper controlStream;

        /// <summary>
        /// Guards isDisposed so that concurrent Dispose calls, from a caller and from the refresh
        /// loop's own exit, cancel only once.
        /// </summary>
        private readonly object disposeLock = new object();
        private bool isDisposed;

        public ServerControlChannel(IServerNotifications serverNotifications, ControlChannelParameters parameters, ITurnService turnService, IUsageReportService usageReportService, IRemoteAccessAcapProtocolService remoteAccessAcapProtocolService, Func<IDataConnectionTcpClient> tcpClientProvider, IRelayService relayService, IPeerToPeerService peerToPeerService)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));

            this.serverNotifications = serverNotifications;
            this.turnService = turnService;
            this.usageReportService = usageReportService;
            this.remoteAccessAcapProtocolService = remoteAccessAcapProtocolService;
            this.tcpClientProvider = tcpClientProvider;
            this.relayService = relayService;
            this.peerToPeerService = peerToPeerService;
            this.parameters = parameters;
            controlStream = parameters.ControlStream;
            AllocationResult = parameters.AllocationResult;
            controlChannelCredentials = parameters.Credential;
            cts = new CancellationTokenSource();
        }

        public AllocationResult AllocationResult { get; }

        /// <summary>
        /// Call once after construction; nothing is read or refreshed before then. Both loops run
        /// on long-running tasks, so Start returns at once.
        /// </summary>
        public void Start()
        {
            log.Info("Start server control channel");
            StartAllocationRefresh(cts.Token);
            // The read loop's task is not awaited; FailOnFaulted is attached so Start does not
            // block.
            FailOnFaultedTaskExtensions.FailOnFaulted(ReadTurnMessagesAsync(cts.Token));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the first call with disposing true sets isDisposed and cancels; any later call
        /// returns early. With disposing false, neither cancellation nor cleanup takes place.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (disposeLock)
            {
                if (isDisposed)
                {
                    return;
                }

                if (disposing)
                {
                    isDisposed = true;

                    // Cancelling ends both loops. The stream and the token source are released by
                    // CloseAsync, after the delete request is sent.
                    if (!cts.IsCancellationRequested)
                    {
                        cts.Cancel();
                    }
                }
            }

            // CloseAsync runs outside the lock and is not awaited, so Dispose returns before the
            // delete request completes.
            if (disposing)
            {
                CloseAsync().FailOnFaulted();
            }
        }

        private async Task CloseAsync()
        {
            try
            {
                log.Info("Closing control channel");
                if (controlStream != null)
                {
                    // CancellationToken.None is used because cts is already cancelled when this
                    // runs; passing its token would hand the request a cancelled token.
                    await turnService.DeleteAllocationAsync(controlStream, AllocationResult, controlChannelCredentials, CancellationToken.None);
                }
            }
            catch (OperationCanceledException)
            {
                log.Debug("Delete allocation refresh stopped because operation was canceled");
            }
            catch (TurnCommunicationException e)
            {
                log.Warn("Error when sending a delete allocation refresh. {0}", e);
            }
            catch (ObjectDisposedException e)
            {
                log.Debug("Delete allocation refresh failed. {0}", e);
            }
            finally
            {
                // Runs whether or not the delete succeeded, so the stream and token source are
                // released even after a TURN or disposal error.
                controlStream?.Dispose();
                controlStream = null;
                cts.Dispose();
            }
        }

        private void StartAllocationRefresh(CancellationToken ct)
        {
            log.Info("Start allocation refresh");
            LongRunningTask.Run(async () =>
                {
                    // Exceptions are caught inside the loop, so one failure does not end it; the
                    // loop stops only once the token is cancelled.
                    while (!ct.IsCancellationRequested)
                    {
                        try
                        {
                            await Task.Delay(AllocationRefreshTime, ct);
                            log.Info("Refreshing allocation and permission");
                            if (controlStream != null)
                            {
                                await turnService.WriteRefreshAllocationAsync(controlStream, AllocationResult, controlChannelCredentials, ct);
                                // The permission is renewed right after the allocation, on the
                                // same stream with the same credentials.
                                await turnService.WriteCreatePermissionRequestAsync(controlStream, AllocationResult, controlChannelCredentials, ct);
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            log.Debug("Refresh stopped because operation was canceled");
                        }
                        catch (TurnCommunicationException e)
                        {
                            // A TURN error cancels the shared source, ending this loop and the
                            // read loop. The cancel can race with CloseAsync disposing cts, which
                            // is why ObjectDisposedException is caught around it.
                            log.Warn($"Error when sending refresh. {e}");
                            try
                            {
                                cts.Cancel();
                            }
                            catch (ObjectDisposedException)
                            {
                                log.Debug("Object disposed while canceling");
                            }

                            serverNotifications.ConnectionFailed();
                        }
                        catch (ObjectDisposedException)
                        {
                            log.Debug("Object disposed while waiting for refresh");
                        }
                        catch (Exception e)
                        {
                            // Any other error reports a failed connection but does not cancel, so
                            // the loop waits another interval and tries again.
                            log.Warn($"Error when sending refresh. {e}");
                            serverNotifications.ConnectionFailed();
                        }
                    }

                    // Reached once the token is cancelled. Calling Dispose here means a
                    // refresh-triggered stop also sends the delete request and releases the
                    // stream. If Dispose already ran, this call returns early.
                    Dispose();
                    log.Info("Stopped allocation refresh");
                }, ct).FailOnFaulted();
        }

        private Task ReadTurnMessagesAsync(CancellationToken ct)
        {
            log.Debug("Read TURN messages on server control channel");

            return LongRunningTask.Run(async () =>
                                        {
                                            while (!ct.IsCancellationRequested)
                                            {
                                                try
                                                {
                                                    // Reads take the allocation and credential straight
                                                    // from parameters, the same values stored in
                                                    // AllocationResult and controlChannelCredentials.
                                                    var message = await turnService.ReadMessageAsync(controlStream, parameters.AllocationResult, parameters.Credential, ct);
                                                    if (message is ConnectionAttempt)
                                                    {
                                                        // Each attempt is started without awaiting, so the
                                                        // loop can read the next message while that
                                                        // connection is set up and relayed.
                                                        ProcessConnectionAsync(message as ConnectionAttempt, ct).FailOnFaulted();
                                                    }
                                                    else if (message is RefreshAllocationResult || message is CreatePermissionResult)
                                                    {
                                                        // ignore
                                                    }
                                                    else
                                                    {
                                                        // Refresh and permission responses are dropped; any
                                                        // other message type is only logged, and reading
                                                        // continues.
                                                        Log.Warn($"Unexpected message {message.GetType()}");
                                                    }
                                                }
                                                catch (Exception e) when (e.InnerException?.InnerException is ObjectDisposedException || e is OperationCanceledException)
                                                {
                                                    // Cancellation, or an ObjectDisposedException nested
                                                    // two levels deep as the stream closes, is treated
                                                    // as normal shutdown; the loop ends once the token
                                                    // is cancelled.
                                                    Log.Debug("Closing channel");
                                                }
                                                catch (Exception e)
                                                {
                                                    // Any other read error reports a failed connection
                                                    // and stops reading for good, without cancelling the
                                                    // refresh loop.
                                                    Log.Warn($"Failed to read TURN message {e}");
                                                    serverNotifications.ConnectionFailed();
                                                    break;
                                                }
                                            }
	                                    }, ct);
        }

        /// <summary>
        /// Errors are logged and not rethrown, so a failed attempt does not stop the read loop or
        /// other connections.
        /// </summary>
        private async Task ProcessConnectionAsync(ConnectionAttempt connectionAttempt, CancellationToken ct)
        {
            try
            {
                Log.Info($"Connection from {connectionAttempt.PeerEndPoint}");
                var connectionId = connectionAttempt.ConnectionId;
                var turnStream = await ConnectPeerDataChannelAsync(connectionId, ct);
                var iceMessage = await ReadIceMessageAsync(turnStream, ct);
                // Only an InitiatePeerToPeer request tries a direct connection. Any other
                // operation, or a peer-to-peer attempt that returns null, falls through to
                // relaying over the TURN data stream.
                if (iceMessage.Operation == Operation.InitiatePeerToPeer)
                {
                    var peerToPeerStream = await TryConnectPeerToPeerAsync(turnStream, iceMessage, ct);
                    if (peerToPeerStream != null)
                    {
                        Log.Info("Uses peer-to-peer as communication channel.");

                        peerToPeerStream = new UsageReportStreamWrapper(usageReportService, parameters.ServerId, peerToPeerStream, ReportType.PeerToPeer);
                        serverNotifications.PeerToPeerConnection();

                        // The TURN data stream is closed once the direct stream is chosen, so the
                        // relay runs only over the peer-to-peer stream.
                        turnStream.Close();

                        // true is passed on this path and false on the TURN path; the return skips
                        // the TURN relay below.
                        await relayService.RelayAsync(peerToPeerStream, iceMessage, true, ct);
                        return;
                    }
                }

                serverNotifications.RelayConnection();
                Log.Info("Uses TURN data channel as communication channel.");
                // Wrapped so usage is reported under this server id as Relay, matching the
                // PeerToPeer wrapping above.
                turnStream = new UsageReportStreamWrapper(usageReportService, parameters.ServerId, turnStream, ReportType.Relay);
                await relayService.RelayAsync(turnStream, iceMessage, false, ct);
            }
            catch (OperationCanceledException e)
            {
                Log.Warn($"Connection failed, {e.Message}");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Connection failed, {e}");
            }
            finally
            {
                Log.Info($"Connection closing {connectionAttempt.PeerEndPoint}");
            }
        }

        /// <summary>
        /// Takes the device endpoint and timeout from the parsed ICE message and hands them, with
        /// the TURN stream, to the peer-to-peer service; the caller treats a null result as a fall
        /// back to relay.
        /// </summary>
        private Task<IStreamWrapper> TryConnectPeerToPeerAsync(IStreamWrapper turnStream, IceMessage iceMessage, CancellationToken ct)
        {
            var peerToPeerResponse = GetResponseMessage(iceMessage);
            var deviceEndPoint = peerToPeerResponse.DeviceEndPoint;
            var timeout = peerToPeerResponse.Timeout;

            return peerToPeerService.TryConnectPeerToPeerAsync(turnStream, deviceEndPoint, parameters, timeout, ct);
        }

        private async Task<IStreamWrapper> ConnectPeerDataChannelAsync(IReadOnlyList<byte> connectionId, CancellationToken ct)
        {
            // Linked to the caller's token, so either the 30-second limit or channel cancellation
            // aborts setup; the source is disposed on return.
            using var connectCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            connectCts.CancelAfter(ConnectRelayDataTimeout);
            var connectCt = connectCts.Token;
            
            var dataStream = await GetDataConnectionStreamAsync(connectCt);
            var connectionResult = new ConnectResult(connectionId);
            await ConnectionBindAsync(dataStream, connectionResult, connectCt);
            // Only the first client fingerprint is used to check the TLS peer; First throws if the
            // list is empty.
            var clientPublicFingerprint = parameters.ClientPublicFingerprints.First();
            // TLS starts after the bind, so the bind exchange is unencrypted and the handshake
            // follows on the same stream.
            await dataStream.EnableServerSslAsync(parameters.ServerCertificate, clientPublicFingerprint, connectCt);

            return dataStream;
        }

        /// <summary>
        /// Socket and proxy errors are rewrapped as RemoteAccessException; any other error,
        /// including cancellation by the 30-second limit, passes through unchanged.
        /// </summary>
        private async Task<IStreamWrapper> GetDataConnectionStreamAsync(CancellationToken ct)
        {
            try
            {
                var dataConnectionTcpClient = tcpClientProvider();
                await dataConnectionTcpClient.ConnectAsync(parameters.SignalServerEndpoint, ct);
                return dataConnectionTcpClient.GetStream();
            }
            catch (SocketException e)
            {
                Log.Warn($"Could not connect data connection. {e}");
                throw new RemoteAccessException("Could not connect data connection.", e);
            }
            catch (RemoteAccessProxyException e)
            {
                Log.Warn($"Could not connect data connection through proxy. {e}");
                throw new RemoteAccessException("Could not connect data connection.", e);
            }
        }

        /// <summary>
        /// Binds the new data connection to the connection id from the ConnectionAttempt, using the
        /// control channel's allocation and credential.
        /// </summary>
        private async Task ConnectionBindAsync(IStreamWrapper dataStream, ConnectResult connectionResult, CancellationToken ct)
        {
            try
            {
                await turnService.ConnectionBindAsync(dataStream, connectionResult, parameters.Credential, parameters.AllocationResult, ct);
            }
            catch (TurnCommunicationException e)
            {
                Log.Warn("Could not do a connection bind request with connection id: {0}. {1}", connectionResult.ConnectionId, e);
                throw new RemoteAccessException("Could not do a connection bind request", e);
            }
        }

        private PeerToPeerResponse GetResponseMessage(IceMessage iceMessage)
        {
            // Parses the payload carried inside the ICE message, not the message itself.
            return remoteAccessAcapProtocolService.ParsePeerToPeerResponse(iceMessage.Message);
        }

        private Task<IceMessage> ReadIceMessageAsync(IStreamWrapper stream, CancellationToken ct)
        {
            return remoteAccessAcapProtocolService.ReadIceMessageAsync(stream, ct);
        }
    }
}
