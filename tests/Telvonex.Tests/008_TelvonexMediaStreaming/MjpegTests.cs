/*
 * Reads MJPEG from ffmpeg, which serves a generated 160x120 test picture as an HTTP multipart
 * stream. The data goes through the connector, the multipart parser and the JPEG frame parser into
 * a FrameCollector. The first collected frame must be an MJPEG media type with that resolution.
 * Every later frame must be a sync point that starts with the JPEG start-of-image bytes.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.HttpMjpegClient;
using Telvonex.MediaStreaming.MediaExceptions;
using Xunit;

namespace Telvonex.Tests.MediaStreaming;

public class MjpegTests
{
    [Fact]
    public async Task Jpeg_frames_are_read_from_an_http_multipart_stream()
    {
        var port = GetFreePort();
        // Debian's ffmpeg serves a test picture as multipart/x-mixed-replace JPEG over HTTP, as a camera does.
        using var server = Process.Start(new ProcessStartInfo("ffmpeg",
            $"-v error -re -f lavfi -i testsrc=size=160x120:rate=10 -f mpjpeg -content_type multipart/x-mixed-replace;boundary=ffmpeg -listen 1 http://127.0.0.1:{port}/mjpg")
        {
            UseShellExecute = false,
            RedirectStandardError = true
        })!;
        try
        {
            var url = new Uri($"http://127.0.0.1:{port}/mjpg");
            // Five video frames are wanted; ReadUntilAsync stops the stream once they have
            // arrived.
            var collector = await ReadUntilAsync(url, 5);

            var frames = collector.Frames;
            var video = ObjectProvider.GetTelvonexMediaTypeService().TryGetVideoInformation(frames[0]);
            Assert.Equal(VideoEncoding.Mjpeg, video!.VideoEncoding);
            Assert.Equal(new Resolution(160, 120), video.Resolution);
            // Skips the media type frame; the frames that remain are the images.
            var images = frames.Skip(1).ToArray();
            Assert.True(images.Length >= 5);
            Assert.All(images, f => Assert.True(f.IsSyncPoint && f.GetData()[0] == 0xFF && f.GetData()[1] == 0xD8));
        }
        finally
        {
            // Only a server that is still running is killed.
            if (!server.HasExited)
            {
                server.Kill();
            }
        }
    }

    private static int GetFreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Streams until enough frames arrived; while ffmpeg is not listening yet (it takes one
    /// connection only, so it can't be probed), the refused connection is tried again.
    /// </summary>
    private static async Task<FrameCollector> ReadUntilAsync(Uri url, int videoFrames)
    {
        // Attempts 0 to 49 retry a refused connection after 100 ms; the ContactMediaException from
        // attempt 50 escapes and fails the test.
        for (var attempt = 0; ; attempt++)
        {
            var collector = new FrameCollector(videoFrames);
            var thread = new ByteFilterThread
            {
                Input = new MjpegCameraConnector(url, new NetworkCredential("user", "pass")),
                Output = new MjpegMultipartParser { Output = new JpegFrameParser { Output = collector } }
            };
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(20));
            // The filter thread runs under a 20-second timeout as well as the cancel below.
            var streaming = new FilterThreadRunnerService().ExecuteAsync(thread, cts.Token);
            try
            {
                // Waits for either enough frames or the end of the stream.
                await Task.WhenAny(collector.Enough.Task, streaming);
                cts.Cancel();
                // After the cancel, awaiting the stream throws OperationCanceledException, which
                // is the normal way out; a connection refusal thrown here instead leads to another
                // attempt.
                await streaming;
            }
            catch (OperationCanceledException)
            {
                return collector;
            }
            catch (ContactMediaException) when (attempt < 50)
            {
                await Task.Delay(100);
            }
        }
    }
}
