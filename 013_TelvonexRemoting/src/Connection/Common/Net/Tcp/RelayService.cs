/*
 * Forwards TCP traffic between a loopback listening port and a target endpoint, in both
 * directions. StartRelay opens the listener and starts RelayAsync in the background, which accepts
 * clients in a loop and hands each one to ProcessAsync. ProcessAsync dials the target and runs two
 * CopyStreamAsync pumps. The returned RelayImpl is the caller's handle: its running flag,
 * cancellation token and done event are shared with the accept loop, and disposing it stops the
 * loop and waits briefly for it to finish.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common.Net;

namespace Telvonex.Remoting.Connection.Common.Net.Tcp
{
    // This relay service is listening on sourcePort,
    // transferring data received on sourcePort fwd to targetIPoint,
    // and vice versa.
    internal class RelayService : IRelayService
    { 
        private readonly ITcpService tcpService;

        public RelayService(ITcpService tcpService)
        {
            this.tcpService = tcpService;
        }

        public Relay StartRelay(int sourcePort, IPEndPoint targetEndpoint)
        {
            // Set once RelayAsync has ended in any state, so that RelayImpl.Dispose can wait for
            // the accept loop to exit.
            AutoResetEvent relayDone = new AutoResetEvent(false);

            TcpServer tcpServer = tcpService.StartServer(new IPEndPoint(IPAddress.Loopback, sourcePort));
            sourcePort = tcpServer.LocalEndPoint.Port;
            var relayImpl = new RelayImpl(tcpService, sourcePort, relayDone);
            RelayAsync(tcpServer, targetEndpoint, relayImpl)
                .ContinueWith(t => relayDone.Set())
                .RunningInBackground();
            return relayImpl;
        }

        private async Task RelayAsync(TcpServer tcpServer, IPEndPoint targetEndpoint, RelayImpl relay)
        {
            Log.Debug("Start relay {0}=>{1}", tcpServer.LocalEndPoint, targetEndpoint);
            try
            {
                using (tcpServer)
                {
                    // Each pass blocks in AcceptConnectionAsync; a stop request is only seen after
                    // the next accept returns or the token is cancelled.
                    while (relay.IsRunning)
                    {
                        TcpStream sourceStream = await tcpService.AcceptConnectionAsync(tcpServer, relay.CT);
                        // Checked again after the accept because Dispose wakes this loop by
                        // connecting to it; that wake-up connection must not be relayed to the
                        // target.
                        if (relay.IsRunning)
                        {
                            ProcessAsync(sourceStream, targetEndpoint, relay)
                                .RunningInBackground();
                        }
                    }
                }
            }
            catch (OperationCanceledException) { }

            Log.Debug("Closed relay {0}=>{1}", tcpServer.LocalEndPoint, targetEndpoint);
        }

        /// <summary>
        /// Serves one accepted client: dials the target and copies both ways until the client
        /// finishes sending and the target's reply has drained. Leaving the using blocks closes
        /// both sockets.
        /// </summary>
        private async Task ProcessAsync(TcpStream sourceStream, IPEndPoint targetEndpoint, RelayImpl relay)
        {
            Log.Debug("New relay connection {0}<=>{1}", targetEndpoint, sourceStream);
            try
            {
                using (sourceStream)
                {
                    using (TcpStream targetStream = await tcpService.ConnectAsync(targetEndpoint, relay.CT))
                    {
                        Task toTargetTask = CopyStreamAsync(sourceStream, targetStream, relay.CT);
                        Task fromTargetTask = CopyStreamAsync(targetStream, sourceStream, relay.CT);

                        // CopyStreamAsync swallows its own errors, so WhenAny returns whichever
                        // direction ends first. The normal case is that the client finishes
                        // sending first; if the target ends first, both streams are closed without
                        // waiting.
                        if (await Task.WhenAny(toTargetTask, fromTargetTask) != toTargetTask)
                        {
                            Log.Warn("Unexpected order of close {0}<=>{1}", targetEndpoint, sourceStream);
                        }
                        else
                        {
                            Log.Debug("Copy done {0}<={1}", targetEndpoint, sourceStream);
                            // Half-closes the target connection so it sees end of input and can
                            // finish its response, which the other pump is still forwarding.
                            targetStream.CloseWrite();
                            await fromTargetTask;
                            Log.Debug("Copy done {0}=>{1}", targetEndpoint, sourceStream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged while the relay is active and not cancelled; failures
                // caused by shutdown are expected and stay silent.
                if (relay.IsRunning)
                {
                    if (!relay.CT.IsCancellationRequested)
                    {
                        Log.Warn("Exception for {0}->{1}, {2}", sourceStream, targetEndpoint, ex);
                    }
                }
            }
            Log.Debug("Closed relay connection {0}<=>{1}", targetEndpoint, sourceStream);
        }

        private static async Task CopyStreamAsync(TcpStream sourceStream, TcpStream targetStream, CancellationToken ct)
        {
            try
            {
                // Bytes are pumped through a 20 KiB buffer. readSize starts at -1 so the loop runs
                // at least once, and a read of 0 means the peer closed its sending side.
                byte[] bytes = new byte[20 * 1024];
                int readSize = -1;
                while (readSize != 0)
                {
                    readSize = await sourceStream.ReadAsync(bytes, 0, bytes.Length, ct);
                    if (readSize > 0)
                    {
                        await targetStream.WriteAsync(bytes, 0, readSize, ct);
                    }
                }
            }
            catch (IOException e)
            {
                SocketException socketEx = e.InnerException as SocketException;
                // Connection resets are swallowed without logging, as is error code 10054; other
                // socket errors are logged with their codes.
                if ((socketEx != null) && (socketEx.ErrorCode != 10054) && (socketEx.SocketErrorCode != SocketError.ConnectionReset))
                {
                    Log.Warn("SocketException {0}. {1}", socketEx.ErrorCode, socketEx.SocketErrorCode);
                }
                else if (socketEx == null)
                {
                    Log.Warn("IOException for {0}->{1}, {2}", sourceStream, targetStream, e);
                }
            }
            catch (ObjectDisposedException)
            {
                Log.Debug("Closing for {0}->{1}", sourceStream, targetStream);
            }
            catch (Exception ex)
            {
                Log.Warn("Exception for {0}->{1}, {2}", sourceStream, targetStream, ex);
            }
        }

        private class RelayImpl : Relay
        {
            /// <summary>
            /// Upper bound on how long Dispose blocks while waiting for the accept loop before it
            /// cancels outstanding work.
            /// </summary>
            private static readonly TimeSpan MaxCloseTimeout = TimeSpan.FromSeconds(1);

            private readonly ITcpService tcpService;
            private readonly IPEndPoint localEndPoint;
            private readonly AutoResetEvent relayDone;
            private readonly object syncRoot = new object();
            private readonly CancellationTokenSource cts = new CancellationTokenSource();
            private bool isRunning = true;

            public RelayImpl(ITcpService tcpService, int localIPort, AutoResetEvent relayDone)
            {
                this.tcpService = tcpService;
                // Always a loopback address, so TriggerServerAsync connects to the relay's own
                // listener.
                localEndPoint = new IPEndPoint(IPAddress.Loopback, localIPort);
                this.relayDone = relayDone;
            }

            public CancellationToken CT => cts.Token;

            public bool IsRunning
            {
                get
                {
                    lock (syncRoot)
                    {
                        return isRunning;
                    }
                }
                private set
                {
                    lock (syncRoot)
                    {
                        isRunning = value;
                    }
                }
            }

            public override IPEndPoint LocalEndPoint => localEndPoint;

            /// <summary>
            /// Runs once. The running flag is cleared under the lock, so a second call returns at
            /// once. After that, a dummy connection wakes the accept loop. If the loop has not
            /// finished within MaxCloseTimeout, the token is cancelled so that pending accepts,
            /// connects and copies are aborted.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                lock (syncRoot)
                {
                    if (!isRunning)
                    {
                        return;
                    }
                    isRunning = false; // signal loop to exit
                }

                // The relay is still waiting blocking on tcpListener.Accept().
                // We have to trigger a connection to make it finish run its loop.
                Task connectionTask = TriggerServerAsync(CT);

                var isRelayDone = relayDone.WaitOne(MaxCloseTimeout);
                if (!isRelayDone)
                {
                    // Ensure cancel incase running connection to target is blocked these may be closed a bit faster
                    Log.Warn("Canceling relay {0}", LocalEndPoint);
                    cts.Cancel();
                }

                cts.Dispose();
                // The done event is only disposed when it was signalled; otherwise the background
                // continuation may still call Set on it.
                if (isRelayDone)
                    relayDone.Dispose();
                connectionTask.FailOnFaulted();
            }

            /// <summary>
            /// Opens and immediately closes a connection to the relay's own port. Its only purpose
            /// is to complete the pending accept. Failures are logged, not thrown.
            /// </summary>
            private async Task TriggerServerAsync(CancellationToken ct)
            {
                try
                {
                    using (await tcpService.ConnectAsync(LocalEndPoint, ct))
                    {
                    }
                }
                catch (Exception e)
                {
                    Log.Warn("Failed to trigger relay process on {0}, {1}", LocalEndPoint, e.Message);
                }
            }
        }
    }
}
