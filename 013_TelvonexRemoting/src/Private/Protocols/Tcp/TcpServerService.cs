/*
 * Holds the state shared by the TCP listeners and their public entry points. AcceptPipesOn
 * resolves the port, sets the server certificate, starts a listener and returns the URI to
 * publish; Close cancels and disposes every registered listener. The servers dictionary, guarded
 * by its own lock, maps bound ports to listeners and is also read by the restart logic.
 * VerifyAuthenticationHeaderAsync checks the fixed header the client sends after TLS.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Private.Common.Security;

namespace Telvonex.Remoting.Private.Protocols.Tcp;

[SingleInstance]
internal partial class TcpServerService : ITcpServerService
{
    private const int ConcurrentRequestLimit = 1000;

    private readonly ITcpService tcpService;
    private readonly ICustomCertificateValidatorProvider customCertificateValidatorProvider;
    private readonly AsyncSemaphore connectionsThrottler = new(ConcurrentRequestLimit);
    private readonly Dictionary<int, Server> servers = new();
    private readonly Func<X509Certificate2, IServerCertificate> serverCertificateProvider;
    private readonly IPipeReceiver pipeReceiver;

    /// <summary>
    /// Replaced on each AcceptPipesOn call and read during every later TLS handshake, so all
    /// listeners use the certificate from the most recent call.
    /// </summary>
    private IServerCertificate serverCertificate;

    public TcpServerService(IPipeReceiver pipeReceiver, ITcpService tcpService,
        ICustomCertificateValidatorProvider customCertificateValidatorProvider,
        Func<X509Certificate2, IServerCertificate> serverCertificateProvider)
    {
        this.pipeReceiver = pipeReceiver;
        this.tcpService = tcpService;
        this.customCertificateValidatorProvider = customCertificateValidatorProvider;
        this.serverCertificateProvider = serverCertificateProvider;
    }

    public Uri AcceptPipesOn(Uri serviceUri, ServiceOptions options)
    {
        var port = GetPort(serviceUri);
        serverCertificate = serverCertificateProvider(options.Certificate);
        if (TryStartServer(port, out var startedPort))
        {
            serviceUri = ToPublishUri(serviceUri, startedPort);
        }

        return serviceUri;
    }

    /// <summary>
    /// The list is copied and cleared under the lock, then each listener is cancelled and disposed
    /// outside it; clearing first also keeps the restart path from restarting these listeners.
    /// </summary>
    public void Close()
    {
        List<Server> serversToClose;
        lock (servers)
        {
            serversToClose = servers.Values.ToList();
            servers.Clear();
        }

        foreach (var server in serversToClose)
        {
            Log.Debug("Close server {0}", server);
            server.Cancel();
            server.TcpServer.Dispose();
        }
    }

    internal static async Task VerifyAuthenticationHeaderAsync(Stream tcpStream, CancellationToken ct)
    {
        // Must equal the UTF-8 length of the header and its trailing CRLFCRLF as written by the
        // client.
        const int headerLength = 31;
        var headerBuffer = new byte[headerLength];

        // Read the header, accounting for possible partial reads
        var bytesRead = 0;
        while (bytesRead < headerLength)
        {
            var currentRead = await tcpStream.ReadAsync(headerBuffer, bytesRead, headerLength - bytesRead, ct);
            // A read of 0 means the peer closed the stream before sending the full header.
            if (currentRead == 0)
            {
                throw new ProtocolException("Unexpected end of stream while reading authentication header");
            }
            bytesRead += currentRead;
        }

        // Trailing CR and LF are removed before the comparison, so only the header text itself
        // must match.
        var headerText = Encoding.UTF8.GetString(headerBuffer).TrimEnd('\r', '\n');
        if (headerText != Constants.NegotiateUserAgentAuthenticationHeader)
        {
            throw new ProtocolException($"Unsupported user agent value: '{headerText}'");
        }
    }

    private class Server
    {
        private readonly Stopwatch stopwatch;
        private readonly CancellationTokenSource cts = new();

        public Server(TcpServer tcpServer)
        {
            TcpServer = tcpServer;
            // The stopwatch starts with the listener and gives the run time that the 20-second
            // restart rule checks.
            stopwatch = Stopwatch.StartNew();
            LocalPort = tcpServer.LocalPort;
        }

        public TcpServer TcpServer { get; private set; }
        public int LocalPort { get; private set; }
        public TimeSpan RunTimeSpan => stopwatch.Elapsed;
        /// <summary>
        /// Each listener has its own token source, so Close cancels listeners individually. The
        /// accept loop and every connection it starts observe this token.
        /// </summary>
        public CancellationToken CT => cts.Token;

        public void Cancel()
        {
            cts.Cancel();
        }

        public override string ToString() => TcpServer.ToString();
    }
}
