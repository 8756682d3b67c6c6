using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Common;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.ServerSide.Private {
    [SingleInstance]
    internal class RelayService : IRelayService {
        /// <summary>
        /// Largest chunk read from the target server and forwarded to the client in one web data
        /// message.
        /// </summary>
        private const int BufferSize = 10240;
        /// <summary>
        /// After the client side finishes, how long to wait for the server side before the TCP
        /// connection is closed forcibly.
        /// </summary>
        private static readonly TimeSpan ServerCloseTimeout = TimeSpan.FromSeconds(1);

        private readonly IRemoteAccessAcapProtocolService remoteAccessAcapProtocolService;
        private readonly IServerNotifications serverNotifications;
        private readonly IServerPortParser serverPortParser;

        /// <summary>
        /// nextRelayId only grows and gives each relay a distinct id for logs; nbrOfRelays goes up
        /// when a relay starts and down in its finally block. Both are guarded by syncRoot.
        /// </summary>
        private int nextRelayId;
        private int nbrOfRelays;

        private readonly object syncRoot = new object();

        public RelayService(
            IRemoteAccessAcapProtocolService remoteAccessAcapProtocolService, 
            IServerNotifications serverNotifications,
            IServerPortParser serverPortParser
        ) {
            this.remoteAccessAcapProtocolService = remoteAccessAcapProtocolService;
            this.serverNotifications = serverNotifications;
            this.serverPortParser = serverPortParser;
        }

        /// <summary>
        /// Read under the lock and used only in log messages.
        /// </summary>
        private int Current {
            get { lock (syncRoot) return nbrOfRelays; }
        }

        /// <summary>
        /// The caller may pass an already-read first message; it is used once and then cleared, so
        /// later loop passes read fresh messages from the stream. The loop keeps reusing the client
        /// stream until an acknowledgement fails, a connection cannot be reused, or an exception
        /// ends it. The stream wrapper is disposed when the loop exits. The finally block always
        /// decrements the relay count.
        /// </summary>
        public async Task RelayAsync(IStreamWrapper streamWrapper, IceMessage iceMessage, bool isPeerToPeer, CancellationToken ct) {
            var relayId = GetNewRelayId();

            try {
                IceStream iceStream = new IceStream(remoteAccessAcapProtocolService, streamWrapper);

                using (streamWrapper)
                    while (true) {
                        // A null result means the client sent an empty SendData message before any
                        // connection was made, so it is acknowledged and the stream waits for the
                        // next request.
                        ConnectionPacket connectionPacket = await NewConnectionAsync(iceStream, iceMessage, ct);

                        if (connectionPacket == null) {
                            Core.Logging.Log.Debug("Client sent eof, sending end of file acc to client"); 
                            if(await iceStream.SendEndOfTransmissionAckPacketAsync(ct)) {
                                Core.Logging.Log.Debug("Sent acc to ice client, reusing channel");
                                // Cleared so the next pass reads a new message instead of handling
                                // this one again.
                                iceMessage = null;
                                continue;
                            } 
                            Core.Logging.Log.Debug("Failed to send acc to ice client, not reusing channel");
                            break;
                        }
                        iceMessage = null;

                        if (connectionPacket.TargetEndpoint == null) {
                            Core.Logging.Log.Warn($"{relayId}: No target endpoint, closing");

                            return;
                        }

                        // Called for every connection that gets relayed, including the first; the
                        // flag picks the peer-to-peer or the relay notification.
                        SendServerNotification(isPeerToPeer);

                        if (!await RelayConnectionAsync(relayId, iceStream, connectionPacket, ct))
                            break;
                    }
            } 
            catch (RemoteAccessEndOfStreamException) {
                Core.Logging.Log.Debug($"{relayId}: End of ICE stream, no reuse.");
            } 
            catch (Exception e) when (e.IsNotFatal()) {
                // Cancellation is the normal way relays stop, so errors raised after it are not
                // logged as warnings.
                if(!ct.IsCancellationRequested) 
                    Core.Logging.Log.Warn($"{relayId}: Exception {e}");
            } 
            finally {
                ClosingRelayId(relayId);
            }
        }

        /// <summary>
        /// Both copy tasks are started before either is awaited, so data flows in both directions
        /// at once. EndConnectionAsync decides whether the client stream can be reused, and the TCP
        /// client is disposed afterwards. A failed connect throws out to the handler in RelayAsync,
        /// which ends the relay.
        /// </summary>
        private async Task<bool> RelayConnectionAsync(int relayId, IceStream iceStream, ConnectionPacket connectionPacket, CancellationToken ct) {
            bool canBeReused = false;
            var remoteEndPoint = connectionPacket.TargetEndpoint;

            Core.Logging.Log.Info($"{relayId}: Connection to {remoteEndPoint}, ({Current} connections) ...");
            using (var targetServerClient = await ConnectAsync(remoteEndPoint, ct)) {
                Stream targetStream = targetServerClient.GetStream();
                var iceClientToTargetServerTask = CopyIceClientToTargetServerAsync(relayId, iceStream, targetStream, targetServerClient, connectionPacket, ct);
                var targetServerToIceClientTask = CopyTargetServerToIceClientAsync(relayId, targetStream, iceStream, ct);

                canBeReused = await EndConnectionAsync(relayId, iceClientToTargetServerTask, targetServerToIceClientTask, iceStream, targetServerClient, ct);
            }
            Core.Logging.Log.Info($"{relayId}: End of connection. Relay can be reused: {canBeReused} ({Current} connection)");

            return canBeReused;
        }

        /// <summary>
        /// An InitiatePeerToPeer message carries no target, so another message is read in its
        /// place. For SendPort, the port comes from the parsed endpoint mapped through
        /// serverPortParser.GetPort. For SendData, the port is parsed from the payload itself. An
        /// empty SendData returns null, and any other operation throws.
        /// </summary>
        private async Task<ConnectionPacket> NewConnectionAsync(IceStream iceStream, IceMessage iceMessage, CancellationToken ct) {
            if (iceMessage == null || iceMessage.Operation == Operation.InitiatePeerToPeer)
                iceMessage = await iceStream.ReadMessageAsync(ct);

            WebDataMessage firstPacket = null;
            int port;
            IPEndPoint targetEndpoint;
            if(iceMessage.Operation == Operation.SendPort) {
                var endpoint = remoteAccessAcapProtocolService.ParsePort(iceMessage.Message);
                port = serverPortParser.GetPort(endpoint);

                Core.Logging.Log.Debug($"Request specified port {port} (relative: {endpoint})");
            }
            else if(iceMessage.Operation == Operation.SendData) {
                // The whole payload, including the part the port is parsed from, is kept so it can
                // be forwarded to the target server as the first packet.
                firstPacket = new WebDataMessage(Operation.SendData, iceMessage.Message);
                if(iceMessage.Message.Length == 0) {
                    Core.Logging.Log.Debug($"Data length {iceMessage.Message.Length}");
                    return null;
                }
                port = serverPortParser.ParsePort(iceMessage.Message);

                Core.Logging.Log.Debug($"Parsed {port}");
            }
            else
                throw new RemoteAccessProtocolException("Unexpected ICE message " + iceMessage.Operation, null);

            targetEndpoint = new IPEndPoint(IPAddress.Loopback, port);
            Core.Logging.Log.Debug($"Target {targetEndpoint}");

            return new ConnectionPacket(targetEndpoint, firstPacket);
        }

        /// <summary>
        /// Whichever copy task finishes first decides the path and the reuse result. Any exceptions
        /// from the tasks surface through the explicit awaits below.
        /// </summary>
        private static async Task<bool> EndConnectionAsync(
            int relayId, 
            Task<bool> iceClientToTargetServerTask, 
            Task<bool> targetServerToIceClientTask, 
            IceStream iceStream, 
            TcpClient targetServerTcpClient, 
            CancellationToken ct
        ) {
            bool canBeReused = false;
            iceClientToTargetServerTask.IgnoreErrors();
            targetServerToIceClientTask.IgnoreErrors();

            var closedFirst = await Task.WhenAny(iceClientToTargetServerTask, targetServerToIceClientTask);
            Stopwatch sw = Stopwatch.StartNew();

            // The client side's result is true only when it ended with a clean empty message. The
            // server side then gets ServerCloseTimeout to finish; otherwise the TCP client is
            // closed, which ends the server read. An acknowledgement is sent only when the stream
            // is reusable.
            if(closedFirst == iceClientToTargetServerTask) { // Client (ICE client) disconnect first. Wait for server
                Core.Logging.Log.Debug($"{relayId}: Client closed first");
                canBeReused = await iceClientToTargetServerTask;

                // If ct is cancelled, the delay ends early and the timeout branch closes the
                // server connection.
                Task timeout = Task.Delay(ServerCloseTimeout, ct);
                timeout.IgnoreErrors();
                if (await Task.WhenAny(targetServerToIceClientTask, timeout) == targetServerToIceClientTask) {
                    Core.Logging.Log.Debug($"{relayId}: Server closed normally after {sw.Elapsed}");
                    await targetServerToIceClientTask; // <- exceptions
                } else {
                    Core.Logging.Log.Debug($"{relayId}: Server did not close within timeout {ServerCloseTimeout}");
                    Close(targetServerTcpClient);
                    targetServerToIceClientTask.IgnoreErrors();
                }

                if (canBeReused) {
                    Core.Logging.Log.Debug($"{relayId}: Send SendEndOfTransmissionAckPacketAsync");
                    await iceStream.SendEndOfTransmissionAckPacketAsync(ct);
                }
            } else { // Target server closed first
                Core.Logging.Log.Debug($"{relayId}: Server closed first");
                canBeReused = await targetServerToIceClientTask;

                iceStream.ReleaseReader();
                await iceClientToTargetServerTask; // Throw exceptions here, if any
            }

            return canBeReused;
        }

        /// <summary>
        /// WithCancellationAsync lets ct abandon the connect attempt. The linger option makes Close
        /// wait up to 3 seconds for unsent data to go out.
        /// </summary>
        private static async Task<TcpClient> ConnectAsync(IPEndPoint remoteEndPoint, CancellationToken ct) {
            TcpClient targerServerTcpClient = new TcpClient();
            await targerServerTcpClient.ConnectAsync(remoteEndPoint.Address, remoteEndPoint.Port).WithCancellationAsync(ct);
            targerServerTcpClient.LingerState = new LingerOption(true, 3);

            return targerServerTcpClient;
        }

        /// <summary>
        /// The first packet, if any, is written before anything is read from the client. A null
        /// message (hard end) or an empty one (clean end) stops the loop. The returned value is
        /// true only for the clean empty message, which is what allows reuse. Disposed or cancelled
        /// errors return false; the rest are rethrown by HandleException.
        /// </summary>
        private static async Task<bool> CopyIceClientToTargetServerAsync(int relayId, IceStream sourceStream, Stream targetStream, TcpClient tcpClient, ConnectionPacket connectionPacket, CancellationToken ct) {
            var localTargetEndpoint = connectionPacket.TargetEndpoint;
            var localFirstPacket = connectionPacket.FirstPacket;

            try {
                while (true) {
                    WebDataMessage webDataMessage;
                    if(localFirstPacket != null) {
                        webDataMessage = localFirstPacket;
                        localFirstPacket = null;
                    }
                    else {
                        webDataMessage = await ReadFromIceClientAsync(sourceStream, ct);
                    }

                    if(webDataMessage == null || webDataMessage.Length == 0) {
                        Core.Logging.Log.Debug($"{relayId}: Received end of stream from ICE client, send close to target");
                         
                        // Half-closes only the sending direction, so the server sees end of stream
                        // but can still send its reply back.
                        SendCloseWriteSignalToTargetServer(localTargetEndpoint, tcpClient);

                        if(webDataMessage == null) {
                            Core.Logging.Log.Warn($"{relayId}: No eof data message from client");
                        }

                        return webDataMessage != null && webDataMessage.Length == 0;
                    }

                    await targetStream.WriteAsync(webDataMessage.Message, 0, webDataMessage.Length, ct).WithCancellationAsync(ct);
                }
            }
            catch (Exception e){
                HandleException(e);
                return false;
            }
        }

        /// <summary>
        /// The final zero-length read is also forwarded before the loop stops, so the client
        /// receives an empty message that marks the end. The method returns true only if every send
        /// succeeded.
        /// </summary>
        private static async Task<bool> CopyTargetServerToIceClientAsync(int relayId, Stream targetStream, IceStream sourceStream, CancellationToken ct) {
            try {
                byte[] buffer = new byte[BufferSize];
                int readSize;
                do {
                    readSize = await ReadFromTargetAsync(targetStream, buffer, ct);
                    if(!await sourceStream.SendWebDataMessageAsync(buffer, readSize, ct)) {
                        Core.Logging.Log.Debug($"{relayId}: Failed to write {readSize} bytes to ICE client, hard close");
                        return false;
                    }
                } while (readSize != 0);

                Core.Logging.Log.Debug($"{relayId}: Received end of stream from target server");
                return true;
            }
            catch (Exception e){
                HandleException(e);
                return false;
            }
        }

        /// <summary>
        /// A hard end of stream is mapped to null, so the copy loop can tell it apart from a clean
        /// empty message.
        /// </summary>
        private static async Task<WebDataMessage> ReadFromIceClientAsync(IceStream sourceStream, CancellationToken ct) {
            try {
                return await sourceStream.ReadWebDataMessageAsync(ct);
            } catch (RemoteAccessEndOfStreamException) {
                Core.Logging.Log.Debug("Hard end of stream");
                return null;
            }
        }

        /// <summary>
        /// A disposed stream, as after Close in the timeout path, counts as an end of stream and
        /// returns 0. So does an inner SocketException that has both code 10054 and
        /// ConnectionReset. Any other error is rethrown.
        /// </summary>
        private static async Task<int> ReadFromTargetAsync(Stream targetStream, byte[] buffer, CancellationToken ct) {
            try {
                return await targetStream.ReadAsync(buffer, 0, buffer.Length, ct).WithCancellationAsync(ct);
            } catch (ObjectDisposedException) {
                Core.Logging.Log.Debug($"Connection closed hard by relay");
                return 0;
            } catch (Exception e) {
                var socketException = e.InnerException as SocketException;
                if(socketException != null && socketException.ErrorCode == 10054 && socketException.SocketErrorCode == SocketError.ConnectionReset) {
                    Core.Logging.Log.Debug($"Hard reset of tcp channel by server");
                    return 0;
                }
                throw;
            }
        }

        /// <summary>
        /// Errors are only logged, because the connection may already have been closed by the other
        /// copy path.
        /// </summary>
        private static void SendCloseWriteSignalToTargetServer(IPEndPoint localTargetEndpoint, TcpClient tcpClient) {
            try {
                tcpClient.Client.Shutdown(SocketShutdown.Send);
            } catch (ObjectDisposedException) {
                Core.Logging.Log.Debug($"Is already closed {localTargetEndpoint}");
            } catch (SocketException s) {
                Core.Logging.Log.Debug($"Failed to close write to {localTargetEndpoint}, {s.Message}");
            }
        }

        /// <summary>
        /// IOExceptions and unknown exceptions are logged and rethrown with their original stack
        /// trace. Disposed and cancelled errors count as a normal close and return, so the calling
        /// copy method returns false. The caller attribute puts the copy method's name into the
        /// log.
        /// </summary>
        private static void HandleException(Exception e, [CallerMemberName] string memberName = "") {
            if (e is IOException) {
                var socketException = e.InnerException as SocketException;
                if(socketException != null) {
                    Core.Logging.Log.Warn($"{memberName} - SocketException {socketException.ErrorCode}, {socketException.SocketErrorCode}, {e}");
                }
                else {
                    Core.Logging.Log.Warn($"{memberName} - IOException, {e}");
                }
                ExceptionDispatchInfo.Capture(e).Throw();
            } else if(e is ObjectDisposedException || e is OperationCanceledException || e.InnerException is ObjectDisposedException) {
                Core.Logging.Log.Debug($"{memberName} - Closing");
                return;
            } else {
                Core.Logging.Log.Warn($"{memberName} - Exception {e}");
                ExceptionDispatchInfo.Capture(e).Throw();
            }
        }

        /// <summary>
        /// Both counters are updated under one lock, so the logged count matches the id just
        /// issued.
        /// </summary>
        private int GetNewRelayId() {
            int current, newId;
            lock (syncRoot) {
                current = ++nbrOfRelays;
                newId = ++nextRelayId;
            }
            Core.Logging.Log.Info($"{newId}: New relay. Currently {current} concurrent connections");

            return newId;
        }

        /// <summary>
        /// Runs from RelayAsync's finally block, so the count drops even when the relay fails.
        /// </summary>
        private void ClosingRelayId(int relayId) {
            int current = 0;
            lock (syncRoot) {
                current = --nbrOfRelays;
            }
            Core.Logging.Log.Info($"{relayId}: Closed relay. Currently {current} concurrent connections");
        }

        private void SendServerNotification(bool isPeerToPeer) {
            if(isPeerToPeer)
                serverNotifications.PeerToPeerConnectionReuse();
            else
                serverNotifications.RelayConnectionReuse();
        }

        /// <summary>
        /// A failing close is only logged, because the timeout path just needs the server read to
        /// stop.
        /// </summary>
        private static void Close(TcpClient targetServerTcpClient) {
            try {
                targetServerTcpClient.Close();
            } catch (Exception e) {
                Core.Logging.Log.Debug($"Closed connection hard {e.Message}");
            }
        }


        /// <summary>
        /// Makes callers share a single pending read of the client stream. A call made while a read
        /// is in flight gets the same task, and so the same message, instead of starting a second
        /// read.
        /// </summary>
        private class IceStream {
            private readonly IRemoteAccessAcapProtocolService remoteAccessAcapProtocolService;
            private readonly IStreamWrapper iceStream;
            /// <summary>
            /// The completion source that callers await. ReleaseReader swaps it out, and the read
            /// in flight delivers into whichever source is current when it completes.
            /// </summary>
            private TaskCompletionSource<IceMessage> readTcs;

            /// <summary>
            /// True from the start of an underlying read until its continuation runs.
            /// </summary>
            private bool isReading;
            private readonly object syncRoot = new object();

            public IceStream(IRemoteAccessAcapProtocolService remoteAccessAcapProtocolService, IStreamWrapper iceStream) {
                this.remoteAccessAcapProtocolService = remoteAccessAcapProtocolService;
                this.iceStream = iceStream;
            }

            public Task<IceMessage> ReadMessageAsync(CancellationToken ct) {
                bool canRead = false;
                TaskCompletionSource<IceMessage> readerTcs = null;
                lock (syncRoot) {
                    if (!isReading) {
                        isReading = true;
                        canRead = true;
                        readTcs = new TaskCompletionSource<IceMessage>();
                    }
                    readerTcs = readTcs;
                }
                // Only the caller that set isReading starts a read; the others just return the
                // shared task.
                if(canRead) {
                    remoteAccessAcapProtocolService.ReadIceMessageAsync(iceStream, ct).ContinueWith(t => {
                            t.IgnoreErrors();
                            TaskCompletionSource<IceMessage> completionSource = null;

                            // The completion source is fetched when the read finishes, not when it
                            // started, so a swap by ReleaseReader sends the result to the new
                            // source.
                            lock(syncRoot) {
                                completionSource = readTcs;
                                isReading = false;
                            }

                            try {
                                // t.Result throws an AggregateException for a faulted or cancelled
                                // read; its inner exception is passed to the waiting callers.
                                completionSource.TrySetResult(t.Result);
                            } catch (Exception e) {
                                completionSource.TrySetException(e.InnerException);
                            }
                    }).FailOnFaulted();
                }

                return readerTcs.Task;
            }

            /// <summary>
            /// Completes the current source with a locally built message that has an empty payload,
            /// which unblocks whoever awaits it. The new source receives the result of the read
            /// still in flight. Completion happens outside the lock.
            /// </summary>
            public void ReleaseReader() {
                TaskCompletionSource<IceMessage> readerTcs = null;
                lock(syncRoot) {
                    if(readTcs != null) {
                        readerTcs = readTcs;

                        readTcs = new TaskCompletionSource<IceMessage>();
                    }
                }

                readerTcs?.TrySetResult(new IceMessage(new ProtocolHeader(1, 0), new byte[0]));
            }

            /// <summary>
            /// InitiatePeerToPeer and UnknownOperation are rejected; any other operation is passed
            /// through along with its payload.
            /// </summary>
            public async Task<WebDataMessage> ReadWebDataMessageAsync(CancellationToken ct) {
                var iceMessage = await ReadMessageAsync(ct);
                if (iceMessage.Operation == Operation.InitiatePeerToPeer || iceMessage.Operation == Operation.UnknownOperation) {
                    throw new RemoteAccessProtocolException("Unexpected operation when receiving web data: " + iceMessage.Operation.ToString(), null);
                }
                return new WebDataMessage(iceMessage.Operation, iceMessage.Message);
            }

            public Task<bool> SendWebDataMessageAsync(byte[] buffer, int size, CancellationToken ct) {
                // Copies the first size bytes into a new array, so a size of 0 sends an empty
                // array.
                return remoteAccessAcapProtocolService.SendWebDataMessageAsync(iceStream, buffer.Take(size).ToArray(), ct);
            }

            public Task<bool> SendEndOfTransmissionAckPacketAsync(CancellationToken ct) {
                return remoteAccessAcapProtocolService.SendEndOfTransmissionAckPacketAsync(iceStream, ct);
            }
        }


        /// <summary>
        /// Target endpoint plus an optional first packet, which is null when the port came from a
        /// SendPort message.
        /// </summary>
        private class ConnectionPacket {
            public ConnectionPacket(IPEndPoint targetEndpoint, WebDataMessage firstPacket) {
                TargetEndpoint = targetEndpoint;
                FirstPacket = firstPacket;
            }

            public IPEndPoint TargetEndpoint { get; }
            public WebDataMessage FirstPacket { get; }
        }
    }
}
