namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

/// <summary>
/// A service that transport RTSP data over HTTP
/// </summary>
internal interface IRtspHttpTransportService
{
    /// <summary>
    /// Returns the method used to get the data channel to transport data across
    /// </summary>
    /// <param name="sessionConfiguration">The session configuration</param>
    /// <param name="transportConfiguration">The transport configuration</param>
    GetRtspDataChannelAsync GetHttpDataChannelProvider(
        RtspSessionConfiguration sessionConfiguration,
        RtspTransportConfiguration transportConfiguration
    );
}
