using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.RtspClient.Private;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

/// <summary>
/// Provides methods for initializing HTTP RTSP (RTSP over HTTP) clients.
/// </summary>
public static class HttpRtspClientInitializer
{
    /// <summary>
    /// Resolved once when the class is first used. Every public call goes through this single
    /// instance.
    /// </summary>
    private static readonly IHttpRtspClientInitializerService HttpRtspClientInitializerService =
        TypeResolver.Resolve<IHttpRtspClientInitializerService>();

    /// <summary>
    /// Initializes an HTTP RTSP client (RTSP over HTTP).
    /// </summary>
    /// <param name="byteFilterThread">The <see cref="ByteFilterThread"/> instance to connect to a filter chain.</param>
    /// <param name="outputFilter">The filter that receives the media output from the client.</param>
    /// <param name="clientConfiguration">The configuration of the client.</param>
    public static void InitializeHttpRtspClient(ByteFilterThread byteFilterThread,
        IWriteFilter<MediaFrame> outputFilter, HttpRtspClientConfiguration clientConfiguration)
    {
        HttpRtspClientInitializerService.InitializeHttpRtspClient(byteFilterThread, outputFilter,
            clientConfiguration);
    }

    /// <summary>
    /// Starts a running HTTP RTSP client (RTSP over HTTP).
    /// </summary>
    /// <param name="byteFilterThread">
    /// The <see cref="ByteFilterThread"/> instance to connect to a filter chain.
    /// </param>
    /// <param name="outputFilter">The filter that handles the media output from the client.</param>
    /// <param name="streamingStarted">Action to execute when streaming has started.</param>
    /// <param name="clientConfiguration">The configuration of the client.</param>
    /// <param name="filterThreadRunnerService">
    /// Service running the filter once the client has signaled it is ready and listening to the RTSP server.
    /// </param>
    /// <param name="ct">Cancellation token to tell when client should stop sending.</param>
    /// <returns>A task that returns when client stops streaming.</returns>
    public static Task StreamAsync(ByteFilterThread byteFilterThread, IWriteFilter<MediaFrame> outputFilter,
        Action streamingStarted, HttpRtspClientConfiguration clientConfiguration,
        IFilterThreadRunnerService filterThreadRunnerService,
        CancellationToken ct)
    {
        return HttpRtspClientInitializerService.StreamAsync(byteFilterThread, outputFilter, streamingStarted, 
            clientConfiguration, filterThreadRunnerService, ct);
    }

    /// <summary>
    /// Unlike the public members, the internal ones resolve the concrete service type on every call
    /// rather than using the cached interface instance.
    /// </summary>
    internal static void InitializeRtspClient(ByteFilterThread byteFilterThread,
        IWriteFilter<MediaFrame> outputFilter, RtspSessionConfiguration rtspSessionConfiguration,
        RtspTransportConfiguration rtspTransportConfiguration, RtspClientSessionExtraData rtspClientSessionExtraData,
        RtpSessionConfiguration rtpSessionConfiguration, Action<IRtspSessionController>? publishController)
    {
        TypeResolver.Resolve<HttpRtspClientInitializerService>().InitializeRtspClient(byteFilterThread, outputFilter,
            rtspSessionConfiguration, rtspTransportConfiguration, rtspClientSessionExtraData,
            rtpSessionConfiguration, publishController);
    }

    internal static Task StreamAsync(ByteFilterThread byteFilterThread, IWriteFilter<MediaFrame> writeFilter,
        Action? startedAction, RtspSessionConfiguration rtspSessionConfiguration,
        RtspTransportConfiguration rtspTransportConfiguration, RtspClientSessionExtraData rtspClientSessionExtraData,
        RtpSessionConfiguration rtpSessionConfiguration, HttpRtspClientConfiguration? clientConfiguration,
        FilterThreadRunnerService filterThreadRunnerService, CancellationToken ct)
    {
        // When clientConfiguration is null, or has no session parameters, no publish controller is
        // passed.
        return TypeResolver.Resolve<HttpRtspClientInitializerService>().StreamAsync(byteFilterThread,
            writeFilter, startedAction, rtspSessionConfiguration,
            rtspTransportConfiguration, rtspClientSessionExtraData,
            rtpSessionConfiguration, clientConfiguration?.RtspClientSessionParameters?.PublishController,
            filterThreadRunnerService, ct);
    }
}
