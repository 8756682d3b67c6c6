/*
 * Forwards TCP connections accepted on a loopback port to one fixed target endpoint. StartRelay
 * opens the listener and starts a background accept loop, then returns a RelayImpl handle. Each
 * accepted connection gets its own ProcessAsync, which dials the target and pumps bytes in both
 * directions. The loop and the handle share the running flag, the cancellation token and an
 * AutoResetEvent, which is set when the loop ends. Disposing the handle clears the flag, wakes the
 * pending accept, waits briefly, and cancels if the loop has not finished.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Private.Common.Net.Private
{
    class RelayService : IRelayService
    {
        readonly ITcpService tcpService;

        public RelayService(ITcpService tcpService)
        {
            this.tcpService = tcpService;
        }

        public Relay StartRelay(IPEndPoint targetEndpoint)
        {
            // The handle's port is read back from the listener in the overload below, so this port
            // value is not what the relay necessarily reports.
            return StartRelay(0, targetEndpoint);
        }

        public Relay StartRelay(int sourcePort, IPEndPoint targetEndpoint)
        {
            var relayDone = new AutoResetEvent(false);
            var tcpServer = tcpService.StartServer(new IPEndPoint(IPAddress.Loopback, sourcePort));
            var relay = new RelayImpl(tcpService, tcpServer.LocalEndPoint.Port, relayDone);

            // The continuation runs however the loop ends, normally or faulted, so relayDone is
            // signalled in every case.
            RelayAsync(tcpServer, targetEndpoint, relay)
                .ContinueWith(t => relayDone.Set())
                .FailOnFaulted();

            return relay;
        }

        class RelayImpl : Relay
        {
            static readonly TimeSpan MaxCloseTimeout = TimeSpan.FromSeconds(1);

            readonly ITcpService tcpService;
            readonly IPEndPoint localEndPoint;
            readonly AutoResetEvent relayDone;
            readonly object syncRoot = new object();

            readonly CancellationTokenSource cts = new CancellationTokenSource();
            /// <summary>
            /// Starts true and is cleared only by Dispose; the accept loop and per-connection
            /// handlers read it on other threads, hence the lock.
            /// </summary>
            bool isRunning = true;

            public RelayImpl(ITcpService tcpService, int localIPort, AutoResetEvent relayDone)
            {
                this.tcpService = tcpService;
                this.localEndPoint = new IPEndPoint(IPAddress.Loopback, localIPort);
                this.relayDone = relayDone;
            }

            public CancellationToken CT { get { return cts.Token; } }

            public bool IsRunning
            {
                get { lock (syncRoot) return isRunning; }
                private set { lock (syncRoot) isRunning = value; }
            }

            public override IPEndPoint LocalEndPoint
            {
                get { return localEndPoint; }
            }

            protected override void Dispose(bool disposing)
            {
                // Close and Dispose both land here; a second call finds the token source already gone.
                if (!IsRunning)
                    return;
                IsRunning = false;

                // The flag is cleared first so that the accept loop, which only rechecks IsRunning
                // after a connection arrives, drops this dummy connection and exits.
                var fTriggerServerAsync = TriggerServerAsync(CT);

                // If the loop has not ended within one second, cancelling the token also aborts
                // pending accepts, connects and stream copies.
                var isRelayDone = relayDone.WaitOne(MaxCloseTimeout);
                if (!isRelayDone)
                {
                    Log.Warn("Canceling relay {0}", LocalEndPoint);
                    cts.Cancel();
                }

                cts.Dispose();
                // The event is disposed only once it has been seen signalled; otherwise the loop's
                // continuation may still call Set on it later.
                if (isRelayDone)
                    relayDone.Dispose();
                fTriggerServerAsync.FailOnFaulted();
            }

            async Task TriggerServerAsync(CancellationToken ct)
            {
                try
                {
                    using (await tcpService.ConnectAsync(LocalEndPoint, ct).ConfigureAwait(false))
                    {
                    }
                }
                catch (Exception e)
                {
                    Log.Warn("Failed to trigger relay process on {0}, {1}", LocalEndPoint, e.Message);
                }
            }
        }

        async Task RelayAsync(TcpServer tcpServer, IPEndPoint targetEndpoint, RelayImpl relay)
        {
            try
            {
                using (var tcpListener = tcpServer)
                {
                    while (relay.IsRunning)
                    {
                        // Cancellation surfaces here as OperationCanceledException and ends the
                        // loop quietly through the catch below.
                        var sourceStream = await tcpService.AcceptConnectionAsync(tcpListener, relay.CT).ConfigureAwait(false);

                        // Recheck after the await: a connection that arrives during shutdown, such
                        // as the trigger connection, is not relayed.
                        if (relay.IsRunning)
                        {
                            ProcessAsync(sourceStream, targetEndpoint, relay).FailOnFaulted();
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        async Task ProcessAsync(TcpStream sourceStream, IPEndPoint targetEndpoint, RelayImpl relay)
        {
            try
            {
                using (var source = sourceStream)
                {
                    using (var target = await tcpService.ConnectAsync(targetEndpoint, relay.CT).ConfigureAwait(false))
                    {
                        var fCopy = CopyStreamAsync(source, target, relay.CT);
                        var bCopy = CopyStreamAsync(target, source, relay.CT);

                        await fCopy;
                        // Once the client stops sending, the target's write side is half-closed so
                        // it sees end of stream but can still send its reply back through bCopy.
                        target.CloseWrite();
                        await bCopy;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors raised while the relay is shutting down are expected and are not logged.
                if (relay.IsRunning && !relay.CT.IsCancellationRequested)
                    Log.Warn("Exception: {0}", e);
            }
        }

        static async Task CopyStreamAsync(TcpStream sourceStream, TcpStream targetStream, CancellationToken ct)
        {
            var buffer = new byte[4096];
            int size;

            // A read of zero bytes means the sender closed its side, which ends this direction;
            // the 4096-byte buffer is reused for each read.
            while ((size = await sourceStream.ReadAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false)) != 0)
            {
                await targetStream.WriteAsync(buffer, 0, size, ct).ConfigureAwait(false);
            }
        }
    }
}
