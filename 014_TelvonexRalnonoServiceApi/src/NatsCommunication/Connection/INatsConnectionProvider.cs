/*
 * Asynchronously produces an INatsConnection from the given NatsOpts.
 */
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;

internal interface INatsConnectionProvider
{
    Task<INatsConnection> CreateOpenConnectionAsync(NatsOpts opts);
}
