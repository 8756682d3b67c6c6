/*
 * Reads HTTP headers through a read delegate, so any byte source that matches it can supply them.
 */
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.Protocols.Http.Private;

internal interface IHttpHeadersReader
{
    /// <summary>
    /// Parses HTTP headers.
    /// </summary>
    Task<HttpHeaders> ParseAsync(ReadDataAsync readDataAsync, CancellationToken ct);
}
