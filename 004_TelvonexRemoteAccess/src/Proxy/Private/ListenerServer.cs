/*
 * Opens local TCP listeners that hand each accepted client to the proxy connection. StartListener
 * starts the listener and registers its stop on the cancellation token. It then launches a
 * long-running accept loop and returns the bound port right away. Each accepted client is wrapped
 * and processed without blocking the loop. The client socket is closed once the proxy connection
 * task completes. All listeners share the one proxy connection and the one client wrapper factory.
 */
namespace Telvonex.RemoteAccess.Proxy.Private
{
    using System;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.RemoteAccess.Net;

    internal class ListenerServer : IListenerServer
    {
        private readonly Func<int, ITcpListener> tcpListenerProvider;
        private readonly IProxyConnection proxyConnection;
        private readonly Func<TcpClient, IClientConnectionTcpClient> tcpClientProvider;

        public ListenerServer(
            Func<int, ITcpListener> tcpListenerProvider, IProxyConnection proxyConnection, Func<TcpClient, IClientConnectionTcpClient> tcpClientProvider)
        {
            this.tcpListenerProvider = tcpListenerProvider;
            this.proxyConnection = proxyConnection;
            this.tcpClientProvider = tcpClientProvider;
        }

        /// <summary>
        /// Port 0 lets the operating system choose a free port. No command is passed on to the
        /// proxy connection.
        /// </summary>
        public int StartListener(CancellationToken ct)
        {
            return this.StartListener(0, null, ct);
        }

        public int StartListener(int port, string command, CancellationToken ct)
        {
            var tcpListener = this.tcpListenerProvider(port);
            tcpListener.Start();
            // Stopping the listener on cancellation is what ends the accept loop. A pending accept
            // then fails, and the ObjectDisposedException handler below deals with that.
            ct.Register(() => StopListener(tcpListener));

            // Read after Start, so when port 0 was requested this is the port actually bound.
            var clientPort = tcpListener.LocalIpEndpoint.Port;

            // The loop runs in the background, so the caller gets the port before any client
            // connects.
            LongRunningTask.Run(() => this.ListenForConnectionsAsync(tcpListener, command, ct), ct).FailOnFaulted();

            return clientPort;
        }

        /// <summary>
        /// Both exception branches only log, because this runs inside a cancellation callback.
        /// </summary>
        private static void StopListener(ITcpListener tcpListener)
        {
            try
            {
                tcpListener.Stop();
            }
            catch (ObjectDisposedException)
            {
                Log.Debug("Listener is closed");
            }
            catch (Exception ex)
            {
                Log.Warn($"Error {ex}");
            }
        }

        private async Task ListenForConnectionsAsync(ITcpListener tcpListener, string command, CancellationToken ct)
        {
            try
            {
                while (!ct.IsCancellationRequested)
                {
                    var endpointAccepted = await tcpListener.AcceptTcpClientAsync();
                    // Not awaited, so further clients are accepted while this one is still being
                    // proxied.
                    this.HandleClientConnectionAsync(endpointAccepted, command, ct).FailOnFaulted();
                }
            }
            catch (ObjectDisposedException)
            {
                Log.Debug("Listener is closed");
            }
            catch (Exception ex)
            {
                Log.Warn($"Error {ex}");
                // Any failure other than disposal is logged and rethrown, which faults the loop's
                // task.
                throw;
            }

            Log.Debug($"Closed proxy {command}");
        }

        private async Task HandleClientConnectionAsync(TcpClient tcpClient, string command, CancellationToken ct)
        {
            Log.Debug("Handle connection");
            IClientConnectionTcpClient tcpClientWrapper;
            try
            {
                tcpClientWrapper = this.tcpClientProvider(tcpClient);
            }
            catch (ObjectDisposedException e)
            {
                Log.Warn($"Could not provide tcp client : {e}");
                // A client that cannot be wrapped is dropped after logging, and no proxy
                // processing starts.
                return;
            }

            var proxyConnectionTask = this.proxyConnection.ProcessConnectionAsync(tcpClientWrapper, command, ct);
            proxyConnectionTask.FailOnFaulted();
            await proxyConnectionTask;
            // The raw socket is closed only after proxying of this connection completes.
            tcpClient.Close();
        }
    }
}
