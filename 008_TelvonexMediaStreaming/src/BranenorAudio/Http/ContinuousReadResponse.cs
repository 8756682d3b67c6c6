using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.Protocols.Http;

namespace Telvonex.MediaStreaming.BranenorAudio.Http;

/// <summary>
/// Returned instance from
///     Task GetHttpStreamAsync(
///         HttpConnectionParameters connectionParameters,
///         Func&lt;ContinuousReadResponse, CancellationToken, Task&lt;bool&gt;&gt; onDataReceived,
///         CancellationToken ct);
/// </summary>
public class ContinuousReadResponse
{
    /// <summary>
    /// Pairs the parsed response headers with the channel from which the rest of the body is read.
    /// </summary>
    public ContinuousReadResponse(HttpResponse httpResponse, IReadChannel readChannel)
    {
        this.HttpResponse = httpResponse;
        this.ReadChannel = readChannel;
    }

    public HttpResponse HttpResponse { get; private set; }

    public IReadChannel ReadChannel { get; private set; }
}
