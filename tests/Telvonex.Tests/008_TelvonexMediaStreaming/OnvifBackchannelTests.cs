/*
 * Sends audio over the ONVIF RTSP back channel to a Python server that writes what it receives to
 * a temporary file. The test then checks that the file holds at least one frame's worth of bytes.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.OnvifAudio;
using Xunit;

namespace Telvonex.Tests.MediaStreaming;

public class OnvifBackchannelTests
{
    [Fact]
    public void Audio_frames_reach_the_camera_over_the_onvif_back_channel()
    {
        var port = GetFreePort();
        var received = Path.Combine(Path.GetTempPath(), $"backchannel-{Guid.NewGuid():N}.ulaw");
        var script = Path.Combine(RtspServerFixture.FindRepositoryRoot(), "stubs", "rtsp", "onvif_backchannel_server.py");
        using var server = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"{script} {port} {received}")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        })!;
        try
        {
            // Blocks until the server prints its RTSP URL, which shows it is ready.
            Assert.StartsWith("rtsp://", server.StandardOutput.ReadLine());
            var behavior = new OnvifBackchannelConnectionBehavior(new Uri($"rtsp://127.0.0.1:{port}/test"),
                new NetworkCredential("user", "pass"), "Telvonex.Tests", sourceSampleFrequencyHz: 8000);
            var transmitter = TypeResolver.Resolve<IOnvifBackchannelAudioTransmitterProvider>().Create(behavior);

            transmitter.Start();
            // Twenty 160-byte frames, one every 20 ms, match 8000 one-byte samples per second at
            // the given source rate.
            for (var i = 0; i < 20; i++)
            {
                transmitter.Write(new MediaFrame(MajorFormat.Audio, true, false, DateTime.UtcNow, Enumerable.Repeat((byte)0x7F, 160).ToArray()));
                Thread.Sleep(20);
            }

            // Gives the last packets time to reach the server and be written to the file before
            // stopping.
            Thread.Sleep(500);
            transmitter.Stop();

            Assert.True(File.Exists(received) && new FileInfo(received).Length >= 160, "no back-channel audio reached the server");
        }
        finally
        {
            // File.Delete does nothing if the server never created the file.
            server.Kill();
            File.Delete(received);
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
}
