using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration.Exceptions;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;

/// <summary>
///     Definition of required methods for fetching configuration data for messaging connection.
/// </summary>
public interface INatsOptionsProvider
{
    /// <summary>
    ///     Gets the nats options for the nats client.
    /// </summary>
    /// <exception cref="ConnectionOptionsException">If the certificate file is invalid.</exception>
    /// <returns>The nats options as a task.</returns>
    Task<NatsOpts> GetNatsOptionsAsync(ApplicationInstanceId applicationInstanceId, CancellationToken ct);
}
