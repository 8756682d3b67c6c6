/*
 * Creates a NATS connection from the given options and returns it only after the first connect has
 * completed, leaving the caller to own and dispose of it.
 */
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;

/// <summary>
///     Implementation of <see cref="INatsConnectionProvider" />.
/// </summary>
internal class NatsConnectionProvider : INatsConnectionProvider
{
    /// <inheritdoc />
    public async Task<INatsConnection> CreateOpenConnectionAsync(NatsOpts opts)
    {
        var connection = new NatsConnection(opts);
        await connection.ConnectAsync();
        return connection;
    }
}
