using System.Net;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;
using Telvonex.MediaStreaming.RtspClient;
using Telvonex.MediaStreaming.RtspClient.HttpConnection;
using Xunit;

namespace Telvonex.Tests.MediaStreaming;

public class RtspClientTests
{
    [Theory]
    [InlineData("digest")]
    [InlineData("basic")]
    public async Task Frames_arrive_over_rtsp_tcp_after_the_servers_challenge(string authentication)
    {
        using var server = new RtspServerFixture(authentication, "operator", "secret");
        var collector = new FrameCollector(videoFramesWanted: 15);

        // allowBasic is set only in the basic case, so the digest case runs with basic
        // authentication switched off.
        await StreamUntilAsync(collector, server.Url, new NetworkCredential("operator", "secret"), allowBasic: authentication == "basic");

        AssertH264Stream(collector.Frames);
    }

    [Fact]
    public async Task Frames_arrive_over_the_http_tunnel_with_digest_authentication()
    {
        using var server = new RtspServerFixture("digest", "operator", "secret");
        var collector = new FrameCollector(videoFramesWanted: 15);
        // The tunnel's HTTP URL uses the same port and path as the RTSP URL. Basic authentication
        // is off, so only digest can succeed.
        var configuration = new HttpRtspClientConfiguration(
            new RtspClientSessionParameters(server.Url, "Telvonex.Tests"),
            new HttpConnectionConfiguration(new Uri($"http://127.0.0.1:{server.Port}/test"), new NetworkCredential("operator", "secret"),
                TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(30), "Telvonex.Tests", allowBasicAuthentication: false),
            ClockDriftSettings.Inactive, 100);
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));

        var streaming = HttpRtspClientInitializer.StreamAsync(new ByteFilterThread(), collector, null, configuration, new FilterThreadRunnerService(), cts.Token);
        await AwaitEnoughAsync(collector, streaming, cts);

        AssertH264Stream(collector.Frames);
    }

    [Fact]
    public async Task A_wrong_password_fails_the_stream()
    {
        using var server = new RtspServerFixture("digest", "operator", "secret");

        // With the wrong password, the client must end the stream with a MediaException instead of
        // waiting for frames.
        await Assert.ThrowsAnyAsync<MediaException>(() =>
            StreamUntilAsync(new FrameCollector(videoFramesWanted: 1), server.Url, new NetworkCredential("operator", "wrong")));
    }

    internal static async Task StreamUntilAsync(FrameCollector collector, Uri url, NetworkCredential credentials, bool allowBasic = false)
    {
        // The resource host is built from the URL's scheme, host and port.
        var sessionConfiguration = new RtspSessionConfiguration(url, new ResourceHost(url.Scheme, url.Host, url.Port), credentials, allowBasicAuthentication: allowBasic);
        var transportConfiguration = new RtspTransportConfiguration(url, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(30));
        var rtpSessionConfiguration = new RtpSessionConfiguration(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1), 100, useCarelessMode: false);
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));

        var streaming = HttpRtspClientInitializer.StreamAsync(new ByteFilterThread(), collector, null, sessionConfiguration,
            transportConfiguration, new RtspClientSessionExtraData(), rtpSessionConfiguration, null, new FilterThreadRunnerService(), cts.Token);
        await AwaitEnoughAsync(collector, streaming, cts);
    }

    private static async Task AwaitEnoughAsync(FrameCollector collector, Task streaming, CancellationTokenSource cts)
    {
        // Whichever task finishes first decides what happens next: enough frames have arrived, or
        // the stream ended on its own.
        var finished = await Task.WhenAny(collector.Enough.Task, streaming);
        if (finished == streaming)
        {
            await streaming; // surfaces the failure
        }

        // Cancelling is the expected end, so the stream must finish with
        // OperationCanceledException; any other ending fails the test.
        cts.Cancel();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => streaming);
    }

    internal static void AssertH264Stream(IReadOnlyList<MediaFrame> frames)
    {
        var mediaTypeService = ObjectProvider.GetTelvonexMediaTypeService();
        Assert.Equal(MajorFormat.MediaType, frames[0].MajorFormat);
        var video = mediaTypeService.TryGetVideoInformation(frames[0]);
        Assert.NotNull(video);
        Assert.Equal(VideoEncoding.H264, video.VideoEncoding);
        Assert.Equal(160u, video.Resolution.Width);

        var videoFrames = frames.Where(f => f.MajorFormat == MajorFormat.Video).ToArray();
        // This matches the 15 video frames the collectors in these tests wait for.
        Assert.True(videoFrames.Length >= 15);
        Assert.Contains(videoFrames, f => f.IsSyncPoint);
        // The start times of consecutive video frames must rise strictly.
        Assert.All(videoFrames.Zip(videoFrames.Skip(1)), pair => Assert.True(pair.Second.StartTime > pair.First.StartTime));
    }
}
