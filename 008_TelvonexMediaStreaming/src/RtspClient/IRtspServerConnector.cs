using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.Protocols.Rtsp;

namespace Telvonex.MediaStreaming.RtspClient;

/// <summary>
/// Sends RTSP requests and interleaved binary data over one connection and raises events when the
/// connection state changes or the server asks to end or abort.
/// </summary>
internal interface IRtspServerConnector : IByteReadFilter, ISourceFilter
{
    /// <summary>
    /// Raised when the state of the connector changes
    /// </summary>
    event EventHandler<ServerConnectorStateChangedEventArgs>? StateChanged;

    /// <summary>
    /// Raised when the server requests that streaming ends
    /// </summary>
    event EventHandler<EventArgs>? EndStreamingRequested;

    /// <summary>
    /// Raised when the server requests that streaming is aborted
    /// </summary>
    event EventHandler<EventArgs>? AbortStreamingRequested;

    Task SendRtspRequestAsync(RtspRequest rtspRequest, CancellationToken ct);

    /// <summary>
    /// Sends data in the interleaved frame for the given channel id.
    /// </summary>
    Task SendBinaryDataAsync(byte channelId, byte[] data, CancellationToken ct);

    /// <summary>
    /// Starts the connector
    /// </summary>
    Task StartAsync(CancellationToken ct);

    /// <summary>
    /// Reads from the RTSP- and RTP channels
    /// </summary>
    Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct);
}
