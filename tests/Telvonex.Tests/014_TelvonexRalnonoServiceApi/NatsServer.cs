/*
 * Starts and stops a local NATS server by running a bash script, and builds client factories wired
 * to that server. EnsureRunningAsync probes the port with a plain TCP connect and runs the
 * script's start command only when nothing answers. Start and stop calls share one static
 * semaphore, so the script never runs twice at once, even for different ports. CreateClientFactory
 * registers null loggers and settings objects that point at the given port and at PEM files under
 * Directory, then resolves IClientFactory from the library's registrations.
 */
using Xunit;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Client;
using Telvonex.Ralnono.ServiceApi.DependencyInjection;
using Telvonex.Ralnono.ServiceApi.FeatureToggling;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Certificate;

namespace Telvonex.Tests.RalnonoServiceApi;

/// <summary>
/// nats-server with TLS on 127.0.0.1, run through stubs/nats/nats.sh (the port that .ci/run starts, 14222,
/// is started here too when it isn't running), and the host's connection settings for both NATS stacks.
/// </summary>
internal sealed class NatsServer
{
    public const int DefaultPort = 14222;
    /// <summary>
    /// Static, so the script runs for every NatsServer instance and port are serialized, not just
    /// those of one instance.
    /// </summary>
    private static readonly SemaphoreSlim Lock = new(1, 1);

    public NatsServer(int port) => Port = port;

    public int Port { get; }

    /// <summary>
    /// Read once per process and handed both to the script and to the PEM paths below, so the
    /// script's output folder and the client's certificate paths always agree.
    /// </summary>
    public static string Directory { get; } = Environment.GetEnvironmentVariable("TELVONEX_NATS_DIR") ?? "/tmp/telvonex-nats";

    public static int FreePort()
    {
        // Port 0 makes the OS pick a free loopback port; the listener is disposed on return, so
        // the port is only free at that moment and is not reserved for the later start.
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public static async Task<NatsServer> EnsureRunningAsync(int port = DefaultPort)
    {
        var server = new NatsServer(port);
        // Any listener on the port counts as running; the probe does not check that it is a NATS
        // server.
        if (!server.IsListening())
        {
            await server.StartAsync();
        }

        return server;
    }

    public Task StartAsync() => RunScriptAsync("start");

    public Task StopAsync() => RunScriptAsync("stop");

    private bool IsListening()
    {
        try
        {
            using var client = new TcpClient();
            // A refused connection raises SocketException and yields false; other exception types
            // propagate to the caller.
            client.Connect(IPAddress.Loopback, Port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    private async Task RunScriptAsync(string command)
    {
        await Lock.WaitAsync();
        try
        {
            var script = Path.Combine(RepositoryRoot(), "stubs", "nats", "nats.sh");
            using var process = Process.Start(new ProcessStartInfo("bash", $"{script} {command} {Port} {Directory}") { RedirectStandardError = true })!;
            // Reading stderr to the end before waiting for exit keeps a full stderr pipe from
            // blocking the script while the test waits on it.
            var error = await process.StandardError.ReadToEndAsync();
            await process.WaitForExitAsync();
            // A non-zero exit fails the calling test, with the script's stderr as the failure
            // message.
            Assert.True(process.ExitCode == 0, error);
        }
        finally
        {
            Lock.Release();
        }
    }

    private static string RepositoryRoot()
    {
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the test binary folder to the first ancestor containing the script; if no
        // ancestor has it, Parent becomes null at the root and the next FullName access throws
        // NullReferenceException.
        while (!File.Exists(Path.Combine(directory.FullName, "stubs", "nats", "nats.sh")))
        {
            directory = directory.Parent!;
        }

        return directory.FullName;
    }

    /// <summary>
    /// The library's services as a host registers them, on the legacy (NATS.Client) or the v2 stack (NATS.Client.Core).
    /// </summary>
    public IClientFactory CreateClientFactory(bool legacy, Action<IServiceCollection> configure = null)
    {
        // This delegate is static, so the stack choice applies to every factory in the process
        // built after this call, not only to the one returned here.
        DevelopmentFeatures.GetUseLegacyNatsCommunicationLibraryDelegate = () => legacy;
        var services = new ServiceCollection();
        services.AddSingleton<ILoggerFactory, NullLoggerFactory>();
        services.AddSingleton(typeof(ILogger<>), typeof(NullLogger<>));
        // Two separate instances are registered, so a certificate renewal raised on one reaches
        // only handlers attached to that same instance.
        services.AddSingleton<IConnectionSettingsProvider>(new ConnectionSettings(Port));
        services.AddSingleton<INatsConnectionSettingsProvider>(new ConnectionSettings(Port));
        services.AddRalnonoServiceApi();
        // Runs after AddRalnonoServiceApi, so a test's registrations come last and, with Microsoft
        // DI, win when a single service of that type is resolved.
        configure?.Invoke(services);
        return services.BuildServiceProvider().GetRequiredService<IClientFactory>();
    }

    private sealed class ConnectionSettings(int port) : IConnectionSettingsProvider, INatsConnectionSettingsProvider
    {
        public int Port => port;

        public event EventHandler<ClientCertificateRenewedEventArgs> ClientCertificateRenewed;

        /// <summary>
        /// Only file paths are returned; the files themselves are not read here.
        /// </summary>
        public Task<ClientTlsOptions> GetClientTlsOptionsAsync(CancellationToken ct) =>
            Task.FromResult(new ClientTlsOptions(Path.Combine(Directory, "client.pem"), Path.Combine(Directory, "client-key.pem"), Path.Combine(Directory, "ca.pem")));

        /// <summary>
        /// Loads the certificate and its private key from disk on every call.
        /// </summary>
        public Task<X509Certificate2> GetClientCertificateAsync(CancellationToken ct) =>
            Task.FromResult(X509Certificate2.CreateFromPemFile(Path.Combine(Directory, "client.pem"), Path.Combine(Directory, "client-key.pem")));

        /// <summary>
        /// Raises the event synchronously on the caller's thread; with no handlers attached it does
        /// nothing.
        /// </summary>
        public void NotifyClientCertificateRenewedListeners(X509Certificate2 certificate) =>
            ClientCertificateRenewed?.Invoke(this, new ClientCertificateRenewedEventArgs(certificate));
    }
}
