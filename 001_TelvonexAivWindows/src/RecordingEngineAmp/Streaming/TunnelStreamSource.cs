/*
 * Pulls a streamer's video through an RTSP session carried over HTTP or HTTPS, and passes each
 * frame to a callback. PullAsync derives the HTTP URL and the RTSP URL from the streamer's URL and
 * builds the client configuration with its credentials and timeouts. It then starts streaming into
 * a FrameSink that forwards every frame. The task it returns runs until the token stops it or the
 * stream ends.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.RtspClient;
using Telvonex.MediaStreaming.RtspClient.HttpConnection;

namespace Telvonex.Aiv.RecordingEngineAmp.Streaming
{
    /// <summary>
    /// Pulls a streamer's stream with MediaStreaming's RTSP client through the HTTP tunnel that its
    /// axrtsphttp(s) URL names, authenticating (Basic or Digest) with the streamer's credentials.
    /// </summary>
    internal static class TunnelStreamSource
    {
        private const string UserAgent = "Telvonex AIV";

        /// <summary>
        /// Hands each frame to onFrame until ct stops the stream or it ends.
        /// </summary>
        public static Task PullAsync(Streamer streamer, TimeSpan connectTimeout, Action<MediaFrame> onFrame, CancellationToken ct)
        {
            // A scheme that ends in "https", such as axrtsphttps, is tunnelled over HTTPS; any
            // other scheme is tunnelled over HTTP.
            var secure = streamer.Url.Scheme.EndsWith("https", StringComparison.OrdinalIgnoreCase);
            var httpUrl = new UriBuilder(streamer.Url) { Scheme = secure ? Uri.UriSchemeHttps : Uri.UriSchemeHttp }.Uri;
            var rtspUrl = new UriBuilder(streamer.Url) { Scheme = "rtsp" }.Uri;
            // A streamer with no user name connects without credentials.
            var credentials = streamer.Username == null ? null : new NetworkCredential(streamer.Username, streamer.Password);
            var configuration = new HttpRtspClientConfiguration(
                new RtspClientSessionParameters(rtspUrl, UserAgent, isOnlyVideoRequested: true),
                new HttpConnectionConfiguration(httpUrl, credentials, connectTimeout, connectTimeout, UserAgent),
                new ClockDriftSettings(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1)),
                100);
            // The returned task is the streaming itself; cancelling ct ends it.
            return HttpRtspClientInitializer.StreamAsync(new ByteFilterThread(), new FrameSink(onFrame), null, configuration,
                new FilterThreadRunnerService(), ct);
        }

        /// <summary>
        /// Adapts the client's frame output to the callback; its Start and Stop are left empty.
        /// </summary>
        private sealed class FrameSink : IWriteFilter<MediaFrame>
        {
            private readonly Action<MediaFrame> onFrame;

            public FrameSink(Action<MediaFrame> onFrame)
            {
                this.onFrame = onFrame;
            }

            public void Start()
            {
            }

            public void Stop()
            {
            }

            public void Write(MediaFrame mediaItem)
            {
                onFrame(mediaItem);
            }
        }
    }
}
