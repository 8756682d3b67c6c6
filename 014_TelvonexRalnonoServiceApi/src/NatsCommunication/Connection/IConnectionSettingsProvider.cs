/*
 * Supplies connection settings: a port read synchronously and client TLS options fetched
 * asynchronously with cancellation.
 */
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;

[PublicAPI]
public interface IConnectionSettingsProvider
{
    public int Port { get; }

    Task<ClientTlsOptions> GetClientTlsOptionsAsync(CancellationToken ct);
}
