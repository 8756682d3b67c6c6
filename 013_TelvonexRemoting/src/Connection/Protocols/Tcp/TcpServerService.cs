/*
 * Listens for incoming connections and hands each secured one to IPipeReceiver as a TcpPipe.
 * AcceptPipesOn starts at most one server per explicit port, records it in a dictionary keyed by
 * port and starts a background accept loop for it; Close cancels and disposes every recorded
 * server. The accept loop caps the connections being processed at 1000 through a shared semaphore.
 * ProcessConnectionAsync runs TLS, checks the negotiate header and authenticates the client,
 * closing the stream on any failure. A server whose loop fails without cancellation is restarted
 * on its port if it ran at least 20 seconds and is still recorded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Connection.Common;

namespace Telvonex.Remoting.Connection.Protocols.Tcp
{
    [SingleInstance]
    internal class TcpServerService : ITcpServerService
    {
        private const int ConcurrentRequestLimit = 1000;

        private readonly ITcpService tcpService;
        private readonly ICustomCertificateValidatorProvider customCertificateValidatorProvider;
        private readonly IPeerCertificate peerCertificate;
        private readonly IPipeReceiver pipeReceiver;

        /// <summary>
        /// Shared by all servers: a slot is taken before each accepted connection is processed and
        /// given back when ProcessConnectionAsync finishes, whatever the outcome.
        /// </summary>
        private readonly AsyncSemaphore connectionsThrottler = new AsyncSemaphore(ConcurrentRequestLimit);
        /// <summary>
        /// Keyed by the port actually bound, not the one requested, so a request for port 0 is
        /// stored under the port that TcpServer reports.
        /// </summary>
        private readonly Dictionary<int, Server> servers = new Dictionary<int, Server>();

        public TcpServerService(
            IPipeReceiver pipeReceiver,
            ITcpService tcpService,
            ICustomCertificateValidatorProvider customCertificateValidatorProvider,
            IPeerCertificate peerCertificate)
        {
            this.pipeReceiver = pipeReceiver;
            this.tcpService = tcpService;
            this.customCertificateValidatorProvider = customCertificateValidatorProvider;
            this.peerCertificate = peerCertificate;
        }

        /// <summary>
        /// When a server already runs on the requested port, the URI is returned unchanged.
        /// Otherwise its port is replaced with the bound one, and an IPAddress.Any host is replaced
        /// with loopback.
        /// </summary>
        public Uri AcceptPipesOn(Uri serviceUri)
        {
            var port = GetPort(serviceUri);

            if (TryStartServer(port, out var startedPort))
            {
                serviceUri = ToPublishUri(serviceUri, startedPort);
            }

            return serviceUri;
        }

        /// <summary>
        /// Servers are taken out and the dictionary emptied under the lock, then cancelled and
        /// disposed outside it. The empty dictionary also stops RestartFailedServer from restarting
        /// any of them.
        /// </summary>
        public void Close()
        {
            List<Server> serversToKill;
            lock (servers)
            {
                serversToKill = servers.Values.ToList();
                servers.Clear();
            }

            foreach (var server in serversToKill)
            {
                Log.Debug("Close server {0}", server);
                server.Cancel();
                server.TcpServer.Dispose();
            }
        }

        private static int GetPort(Uri serviceUri)
        {
            // Uri.Port is -1 when the URI gives no port and its scheme has no default; 0 is then
            // passed on to StartServer.
            if (serviceUri.Port != -1)
                return serviceUri.Port;

            return 0;
        }

        private bool TryStartServer(int port, out int startedPort)
        {
            Server server;
            lock (servers)
            {
                // Port 0 never matches an entry, so each such request starts a new server. The
                // check and the insert share one lock, so two callers cannot both start the same
                // port.
                if (port != 0 && servers.ContainsKey(port))
                {
                    startedPort = port;
                    return false;
                }

                server = StartServer(port);
                startedPort = server.TcpServer.LocalPort;
                servers[startedPort] = server;
            }

            Log.Debug("Started server on {0}", server);
            ReceiveServerConnectionsAsync(server).RunningInBackground();
            return true;
        }

        private Server StartServer(int port)
        {
            var tcpServer = tcpService.StartServer(port);
            return new Server(tcpServer);
        }

        private static Uri ToPublishUri(Uri serviceUri, int port)
        {
            var host = serviceUri.Host != IPAddress.Any.ToString() ? serviceUri.Host : IPAddress.Loopback.ToString();
            var uriBuilder = new UriBuilder(serviceUri) { Host = host, Port = port };
            return uriBuilder.Uri;
        }


        private async Task ReceiveServerConnectionsAsync(Server server)
        {
            try
            {
                using (var tcpServer = server.TcpServer)
                {
                    var ct = server.CT;
                    while (!ct.IsCancellationRequested)
                    {
                        var tcpStream = await tcpService.AcceptConnectionAsync(tcpServer, ct);
                        Log.Debug("Accepted connection {0}", tcpStream);
                        // With 1000 connections in processing, the loop waits here while holding
                        // the stream it just accepted, and no further connection is accepted until
                        // a slot frees.
                        await connectionsThrottler.WaitAsync();
                        // Processing is not awaited, so the loop goes back to accepting while the
                        // handshake runs.
                        ProcessConnectionAsync(tcpStream, ct)
                            .ContinueWith(_ => connectionsThrottler.Release())
                            .RunningInBackground();
                    }
                }

                Log.Debug("Server stopped on {0}", server.LocalPort);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Closing {0}", server.LocalPort);
            }
            catch (Exception e)
            {
                Log.Warn("Server {0} ending with error {1}", server.LocalPort, e.Message);

                // An error after Close has cancelled the server is only logged; an error while the
                // server is still running leads to a restart attempt.
                if (!server.CT.IsCancellationRequested)
                {
                    Log.Error("Server {0} unexpectedly ending {1}", server.LocalPort, e);
                    RestartFailedServer(server);
                }
            }
        }

        /// <summary>
        /// Pairs a listener with its own cancellation source and with a stopwatch started at
        /// creation, whose elapsed time RestartFailedServer checks.
        /// </summary>
        private class Server
        {
            private readonly CancellationTokenSource cts = new CancellationTokenSource();
            private readonly Stopwatch stopwatch;

            public Server(TcpServer tcpServer)
            {
                TcpServer = tcpServer;
                stopwatch = Stopwatch.StartNew();
                LocalPort = tcpServer.LocalPort;
            }

            public TcpServer TcpServer { get; private set; }
            public int LocalPort { get; private set; }
            public TimeSpan RunTimeSpan => stopwatch.Elapsed;
            public CancellationToken CT => cts.Token;

            public void Cancel()
            {
                cts.Cancel();
            }

            public override string ToString()
            {
                return TcpServer.ToString();
            }
        }

        private void RestartFailedServer(Server server)
        {
            // A server that failed within 20 seconds of starting is left stopped.
            if (server.RunTimeSpan < TimeSpan.FromSeconds(20))
            {
                Log.Error("Server {0} failed within {1}, not restarting", server.LocalPort, server.RunTimeSpan);
                return;
            }

            try
            {
                Thread.Sleep(500);
                var startedWithPort = false;
                // Only a server still recorded under its port is restarted. Removing the entry
                // first lets TryStartServer bind the same port instead of reporting it as already
                // running, and an entry already removed by Close stops the restart.
                lock (servers)
                {
                    if (servers.ContainsKey(server.LocalPort))
                    {
                        servers.Remove(server.LocalPort);
                        startedWithPort = true;
                    }
                }

                if (startedWithPort)
                {
                    Log.Debug("Restarting server on port {0} ...", server.LocalPort);
                    // The recorded LocalPort is the bound one, so a server first started on port 0
                    // is restarted on that specific port.
                    if (!TryStartServer(server.LocalPort, out var port))
                        Log.Warn("Failed to restart server on port {0}", server.LocalPort);
                    Log.Info("Restarted server on port {0}", port);
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to restart server {0}, {1}", server.LocalPort, e);
            }
        }

        /// <summary>
        /// On failure this closes the pipe if one was created, which disposes its stream, or
        /// otherwise the raw stream. Cancellation and CommunicationException are closed without
        /// logging.
        /// </summary>
        private async Task ProcessConnectionAsync(TcpStream tcpStream, CancellationToken ct)
        {
            IPipe pipe = null;
            try
            {
                pipe = await SecureStreamAsync(tcpStream, ct);
                await pipeReceiver.AddAcceptedConnectionAsync(pipe, ct);
            }
            catch (OperationCanceledException)
            {
                Close(tcpStream, pipe);
            }
            catch (CommunicationException)
            {
                Close(tcpStream, pipe);
            }
            catch (Exception e)
            {
                Close(tcpStream, pipe);
                Log.Warn("Failed to handle connection {0}, {1}", pipe, e);
            }
        }

        private static void Close(Stream tcpStream, IPipe pipe)
        {
            if (pipe != null)
            {
                pipe.Close();
                return;
            }

            tcpStream.Close();
        }

        private async Task<IPipe> SecureStreamAsync(TcpStream tcpStream, CancellationToken ct)
        {
            try
            {
                // The server presents its own certificate and checks the client's certificate with
                // the provider's validator; the client certificate returned is attached to the
                // pipe and logged by thumbprint.
                var clientCertificate = await SetupTlsAsync(tcpStream, ct);

                IIdentity remoteIdentity;
                // A client that sends anything other than the negotiate header first is refused
                // with ProtocolException before any authentication exchange.
                if (await VerifyAuthenticationHeaderAsync(tcpStream, ct))
                {
                    remoteIdentity = await tcpStream.AuthenticateAsServerAsync(ct);
                    Log.Debug("Remote user {0}, cert {1}", remoteIdentity.Name, clientCertificate.Thumbprint);
                }
                else
                {
                    throw new ProtocolException("Remote user is not authenticated");
                }

                var pipeId = new PipeId(null);
                return new TcpPipe(tcpStream, pipeId, remoteIdentity, clientCertificate);
            }
            catch (Exception e)
            {
                Log.Warn("Failed to SecureStreamAsync {0}, {1}", tcpStream, e);
                // The stream is not disposed here; ProcessConnectionAsync closes it after this
                // rethrow.
                throw;
            }
        }

        private async Task<X509Certificate2> SetupTlsAsync(TcpStream tcpStream, CancellationToken ct)
        {
            var peerCert = peerCertificate.Certificate;
            var customValidator = customCertificateValidatorProvider.GetCustomCertificateValidator();
            return await tcpStream.SecureAsServerAsync(peerCert, customValidator, ct);
        }

        private static async Task<bool> VerifyAuthenticationHeaderAsync(Stream tcpStream, CancellationToken ct)
        {
            // The header is read one byte at a time so that no bytes beyond it are consumed from
            // the TLS stream; the blank line that ends it is read too, as the client writes it.
            if (await ReadHeaderLineAsync(tcpStream, ct).WithCancellation(ct) != Constants.NegotiateUserAgentAuthenticationHeader)
                return false;
            await ReadHeaderLineAsync(tcpStream, ct).WithCancellation(ct);
            return true;
        }

        /// <summary>
        /// Reads up to the first LF or the end of the stream and drops one trailing CR. Example:
        /// the bytes 'A', CR, LF give "A", and a blank line of CR, LF gives an empty string.
        /// </summary>
        private static async Task<string> ReadHeaderLineAsync(Stream stream, CancellationToken ct)
        {
            var bytes = new List<byte>();
            var buffer = new byte[1];
            while (await stream.ReadAsync(buffer, 0, 1, ct) == 1)
            {
                if (buffer[0] == (byte)'\n')
                    break;
                bytes.Add(buffer[0]);
            }

            if (bytes.Count > 0 && bytes[bytes.Count - 1] == (byte)'\r')
                bytes.RemoveAt(bytes.Count - 1);
            return Encoding.UTF8.GetString(bytes.ToArray());
        }
    }
}
