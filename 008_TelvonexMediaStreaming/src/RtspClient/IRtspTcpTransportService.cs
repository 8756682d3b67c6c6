namespace Telvonex.MediaStreaming.RtspClient;

/// <summary>
/// A service that transport RTSP data as a TCP stream
/// </summary>
internal interface IRtspTcpTransportService
{
    /// <summary>
    /// Returns the method used to get the data channel to transport data across
    /// </summary>
    /// <param name="sessionConfiguration">The session configuration</param>
    /// <param name="transportConfiguration">The transport configuration</param>
    GetRtspDataChannelAsync GetDataChannelProvider(
        RtspSessionConfiguration sessionConfiguration,
        RtspTransportConfiguration transportConfiguration
    );
}
