using Xunit;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Tests.RalnonoServiceApi;

/// <summary>
/// Starts the server when needed; the legacy stack trusts the server only through the certificate stores,
/// so the test CA stays in the current user's root store while the tests run.
/// </summary>
public sealed class NatsFixture : IAsyncLifetime
{
    private X509Certificate2 ca;

    internal NatsServer Server { get; private set; }

    public async Task InitializeAsync()
    {
        Server = await NatsServer.EnsureRunningAsync();
        ca = X509CertificateLoader.LoadCertificateFromFile(Path.Combine(NatsServer.Directory, "ca.pem"));
        using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Add(ca);
    }

    public Task DisposeAsync()
    {
        using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Remove(ca);
        return Task.CompletedTask;
    }
}

[CollectionDefinition(Name)]
public sealed class NatsCollection : ICollectionFixture<NatsFixture>
{
    public const string Name = "nats-server";
}
