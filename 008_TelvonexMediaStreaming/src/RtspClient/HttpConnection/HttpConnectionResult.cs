/*
 * Value wrapper that carries the data channel produced by an HTTP connection attempt.
 */
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

internal struct HttpConnectionResult
{
    public HttpConnectionResult(IExtendedDataChannel dataChannel)
    {
        DataChannel = dataChannel;
    }

    public IExtendedDataChannel DataChannel { get; private set; }
}
