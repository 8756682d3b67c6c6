using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.Protocols.Http;

/// <summary>
/// <inheritdoc cref="IHttpReader" />
/// </summary>
public interface IHttpRequestReader
{
    /// <summary>
    /// <inheritdoc cref="IHttpReader.ReadAsync(IReadChannel,CancellationToken)" />
    /// </summary>
    Task<HttpRequest> ReadRequestAsync(IReadChannel channel, CancellationToken ct);

    /// <summary>
    /// <inheritdoc cref="IHttpReader.ReadExcludingBodyAsync(ReadDataAsync,CancellationToken)" />
    /// </summary>
    Task<HttpRequest> ReadRequestExcludingBodyAsync(ReadDataAsync readDataAsync, CancellationToken ct);
}
