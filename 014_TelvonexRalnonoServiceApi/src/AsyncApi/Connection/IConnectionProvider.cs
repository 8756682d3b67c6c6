/*
 * Hands out a channel connection asynchronously and is itself asynchronously disposable.
 */
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;

[PublicAPI]
internal interface IConnectionProvider : IAsyncDisposable
{
    Task<IChannelConnection> GetConnectionAsync(CancellationToken ct = default);
}
