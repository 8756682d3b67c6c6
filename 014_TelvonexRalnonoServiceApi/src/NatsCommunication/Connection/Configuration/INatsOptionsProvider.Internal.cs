/*
 * Asynchronously builds NatsOpts for a given application instance; the operation can be cancelled
 * through the token.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;

internal interface INatsOptionsProvider
{
    Task<NatsOpts> GetNatsOptionsAsync(ApplicationInstanceId applicationInstanceId, CancellationToken ct);
}
