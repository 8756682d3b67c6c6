using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.Protocols.Http;

/// <summary>
/// <inheritdoc cref="IHttpReader" />
/// </summary>
public interface IHttpResponseReader
{
    /// <summary>
    /// <inheritdoc cref="IHttpReader.ReadAsync(IReadChannel,CancellationToken)" />
    /// </summary>
    Task<HttpResponse> ReadResponseAsync(IReadChannel channel, CancellationToken ct);

    /// <summary>
    /// <inheritdoc cref="IHttpReader.ReadExcludingBodyAsync(ReadDataAsync,CancellationToken)" />
    /// </summary>
    Task<HttpResponse> ReadResponseExcludingBodyAsync(ReadDataAsync readDataAsync, CancellationToken ct);
}
