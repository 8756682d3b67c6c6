using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

/// <summary>
/// A service that creates and connect an RTSP over HTTP connection
/// </summary>
internal interface IRtspHttpConnector
{
    /// <summary>
    /// Opens the HTTP tunnel, with the session cookie tying its two halves together.
    /// </summary>
    Task<IExtendedDataChannel> ConnectAsync(
        HttpParameters parameters,
        string sessionCookie,
        GetExtendedDataChannelAsync getTcpChannelAsync,
        CancellationToken ct
    );

    /// <summary>
    /// The careless-mode flag is passed on to challenge parsing.
    /// </summary>
    Task<IExtendedDataChannel> ConnectAsync(
        HttpParameters parameters,
        string sessionCookie,
        GetExtendedDataChannelAsync getTcpChannelAsync,
        bool useCarelessMode,
        CancellationToken ct
    );
}
