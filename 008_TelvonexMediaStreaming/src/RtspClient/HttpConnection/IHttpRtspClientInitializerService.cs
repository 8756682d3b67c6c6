namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

/// <summary>
/// Sets up an RTSP client tunnelled over HTTP or HTTPS and feeds media frames to the output filter.
/// </summary>
public interface IHttpRtspClientInitializerService
{
    /// <summary>
    /// Initializes an HTTP(S) RTSP client
    /// </summary>
    void InitializeHttpRtspClient(
        ByteFilterThread byteFilterThread,
        IWriteFilter<MediaFrame> outputFilter,
        HttpRtspClientConfiguration clientConfiguration
    );

    /// <summary>
    /// Initializes and runs an HTTP(S) RTSP client until the RTSP stream ends
    /// </summary>
    Task StreamAsync(
        ByteFilterThread byteFilterThread,
        IWriteFilter<MediaFrame> outputFilter,
        Action streamingStarted,
        HttpRtspClientConfiguration clientConfiguration,
        IFilterThreadRunnerService filterThreadRunnerService,
        CancellationToken ct
    );
}
