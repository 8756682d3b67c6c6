/*
 * Checks the audio transmitter end to end against a Python receiver that asks for digest
 * credentials. It also checks that the transmitter refuses a media type other than the 128 kbit
 * mu-law one. The receiver prints "ready" once it listens and prints one summary line after the
 * transmitter stops, so reading its standard output keeps the test in step with the child process.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.BranenorAudio;
using Telvonex.MediaStreaming.BranenorAudio.Http;
using Xunit;

namespace Telvonex.Tests.MediaStreaming;

public class AudioTransmitterTests
{
    [Fact]
    public void Audio_frames_reach_the_camera_over_http_with_digest_authentication()
    {
        var port = GetFreePort();
        var script = Path.Combine(RtspServerFixture.FindRepositoryRoot(), "stubs", "audio", "transmit_receiver.py");
        using var receiver = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"{script} {port} operator secret")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        })!;
        try
        {
            // Blocks until the receiver script is listening, so the transmitter's first connection
            // is not refused.
            Assert.Equal("ready", receiver.StandardOutput.ReadLine());
            var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
            var transmitter = new AudioTransmitter(new ConnectionBehavior(
                new AuthenticationParameters(new NetworkCredential("operator", "secret")), "127.0.0.1", (ushort)port,
                responseTimeout: TimeSpan.FromSeconds(2)));

            transmitter.Start();
            // The media type frame goes first; the ten 160-byte frames after it add up to the 1600
            // bytes the receiver reports.
            transmitter.Write(mediaTypes.CreateMediaTypeFrame(mediaTypes.CreateTelvonexMulaw128AudioType()));
            for (var i = 0; i < 10; i++)
            {
                transmitter.Write(new MediaFrame(MajorFormat.Audio, true, false, DateTime.UtcNow, new byte[160]));
            }

            transmitter.Stop();

            // This is read after Stop; the expected line names the byte total and the media type
            // the receiver saw.
            var report = receiver.StandardOutput.ReadLine();
            Assert.Equal("received 1600 bytes audio/telvonex-mulaw-128", report);
        }
        finally
        {
            receiver.Kill();
        }
    }

    [Fact]
    public void Only_the_128_kbit_mulaw_type_is_transmitted()
    {
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        var transmitter = new AudioTransmitter(new ConnectionBehavior(new AuthenticationParameters(null), "127.0.0.1", 9));

        // The transmitter is never started, so the G.711 media type frame is refused by Write
        // itself.
        Assert.ThrowsAny<MediaException>(() => transmitter.Write(mediaTypes.CreateMediaTypeFrame(mediaTypes.CreateG711AudioType())));
    }

    /// <summary>
    /// Binding port 0 lets the OS pick a free loopback port, which is then released for the child
    /// process to bind.
    /// </summary>
    private static int GetFreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
