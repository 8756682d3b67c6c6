/*
 * Runs the listening side of the TCP transport: starting listeners, accepting connections and
 * turning each one into an authenticated pipe. TryStartServer registers a listener in the shared
 * servers dictionary under its bound port and starts an accept loop for it. Each accepted stream
 * is handshaken concurrently, with at most 1000 in progress, and the resulting pipe is handed to
 * the pipe receiver. A listener whose loop fails while not cancelled is restarted on the same port
 * if it ran long enough and is still registered.
 */
using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Private.Common.Security;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Remoting.Private.Protocols.Tcp;

internal partial class TcpServerService
{
    private bool TryStartServer(int port, out int startedPort)
    {
        Server server;
        lock (servers)
        {
            // Port 0 asks for any free port and is never treated as taken. A fixed port that is
            // already registered returns false, and the caller then keeps its URI unchanged.
            if (port != 0 && servers.ContainsKey(port))
            {
                startedPort = port;
                return false;
            }

            server = StartServer(port);
            // The listener is registered under the port it actually bound, so with port 0 the key
            // is the assigned port.
            startedPort = server.TcpServer.LocalPort;
            servers[startedPort] = server;
        }

        Log.Debug("Started server on {0}", server);
        ReceiveServerConnectionsAsync(server).CrashOnFaulted();
        return true;
    }

    private Server StartServer(int port)
    {
        var tcpServer = tcpService.StartServer(port);
        return new Server(tcpServer);
    }

    private static int GetPort(Uri serviceUri)
    {
        return serviceUri.Port != -1 ? serviceUri.Port : 0; // 0 means 'any available port'
    }

    private static Uri ToPublishUri(Uri serviceUri, int port)
    {
        var host = serviceUri.Host != IPAddress.Any.ToString() ? serviceUri.Host : IPAddress.Loopback.ToString();
        return new UriBuilder(serviceUri) { Host = host, Port = port }.Uri;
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
                    // Waiting here stops the loop from accepting more connections once 1000 are
                    // being processed. The continuation releases the slot whether the handshake
                    // succeeded, failed or was canceled.
                    await connectionsThrottler.WaitAsync();
                    ProcessConnectionAsync(tcpStream, ct)
                        .ContinueWith(_ => connectionsThrottler.Release())
                        .CrashOnFaulted();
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
            // Errors after cancellation are part of shutdown and do not trigger a restart.
            if (!server.CT.IsCancellationRequested)
            {
                Log.Error("Server {0} unexpectedly ending {1}", server.LocalPort, e);
                RestartFailedServer(server);
            }
        }
    }

    private void RestartFailedServer(Server server)
    {
        // A listener that fails within 20 seconds of starting is not restarted, which keeps a
        // listener that fails straight away from restarting in a loop.
        if (server.RunTimeSpan < TimeSpan.FromSeconds(20))
        {
            Log.Error("Server {0} failed within {1}, not restarting", server.LocalPort, server.RunTimeSpan);
            return;
        }

        try
        {
            Thread.Sleep(500);
            bool shouldRestart;
            lock (servers)
            {
                // Close empties the dictionary first, so a closed listener is not found here and
                // is not restarted. Removing the entry frees the port key for TryStartServer,
                // which would otherwise return false for it.
                shouldRestart = servers.ContainsKey(server.LocalPort);
                servers.Remove(server.LocalPort);
            }

            if (shouldRestart)
            {
                Log.Debug("Restarting server on port {0} ...", server.LocalPort);
                if (!TryStartServer(server.LocalPort, out var restartedPort))
                {
                    Log.Warn("Failed to restart server on port {0}", server.LocalPort);
                }
                Log.Info("Restarted server on port {0}", restartedPort);
            }
        }
        catch (Exception e)
        {
            Log.Error("Failed to restart server {0}, {1}", server.LocalPort, e);
        }
    }

    private async Task ProcessConnectionAsync(TcpStream tcpStream, CancellationToken ct)
    {
        IPipe pipe = null;
        try
        {
            // The pipe is assigned only once the handshake completes. Close therefore disposes the
            // raw stream for a handshake failure and the pipe for a failure in the receiver.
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
        }
        else
        {
            tcpStream.Close();
        }
    }

    private async Task<IPipe> SecureStreamAsync(TcpStream tcpStream, CancellationToken ct)
    {
        try
        {
            // The steps mirror the client: TLS, then the plain header, then authentication, and
            // the order must match on both sides. The client certificate may be null, hence the
            // fallback text in the log.
            var clientCertificate = await SetupTlsAsync(tcpStream, ct);
            await VerifyAuthenticationHeaderAsync(tcpStream, ct);
            var remoteIdentity = await tcpStream.AuthenticateAsServerAsync(ct);
            Log.Debug("Remote user {0}, cert {1}", remoteIdentity.Name, clientCertificate?.Thumbprint ?? "unavailable");
            var pipeId = new PipeId();
            return new TcpPipe(tcpStream, pipeId, remoteIdentity, clientCertificate);
        }
        catch (Exception e)
        {
            Log.Warn("Failed to SecureStreamAsync {0}, {1}", tcpStream, e);
            throw;
        }
    }

    private async Task<X509Certificate2> SetupTlsAsync(TcpStream tcpStream, CancellationToken ct)
    {
        var serverCert = serverCertificate.Certificate;
        var customValidator = customCertificateValidatorProvider.GetCustomCertificateValidator();
        var clientCertificate = await tcpStream.SecureAsServerAsync(serverCert, customValidator, ct);
        return clientCertificate;
    }
}
