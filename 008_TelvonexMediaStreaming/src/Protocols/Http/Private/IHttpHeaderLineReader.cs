using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.Protocols.Http.Private;

/// <summary>
/// A service that reads an HTTP header line
/// </summary>
internal interface IHttpHeaderLineReader
{
    /// <summary>
    /// Reads an HTTP header line
    /// </summary>
    /// <param name="readDataAsync">The read data method</param>
    /// <param name="ct">A cancellation token</param>
    /// <returns>The read HTTP header line</returns>
    Task<string> ReadLineAsync(ReadDataAsync readDataAsync, CancellationToken ct);
}
