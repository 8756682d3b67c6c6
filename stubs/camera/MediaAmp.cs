// Camera stand-in: the video stream the program (001) records: RTSP tunnelled in HTTP at
// /telvonex-media/media.amp on the stand-in's own port (a GET that carries the server's replies and
// the interleaved RTP, a POST whose base64 body carries the client's RTSP requests, paired by
// x-sessioncookie). The H.264 is made by Debian's ffmpeg (testsrc) at the fps and resolution the URL
// asks for, and sent as RTP (single NAL units and FU-A) in real time. It also holds the image source
// parameters the program's low-light test reads and sets (ImageSource.NbrOfSources, ExposureValue).
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Telvonex.Stubs.Camera;

/// <summary>
/// GET opens a Tunnel under its x-sessioncookie and holds it until the client leaves, the app stops
/// or the tunnel closes. POST waits up to 5 seconds (50 tries, 100 ms apart) for that tunnel, else
/// 404, then feeds decoded base64 into it four characters at a time. DESCRIBE starts ffmpeg and
/// buffers NAL units until SPS and PPS appear. PLAY starts StreamAsync once, which replays the
/// buffered units and sends one RTP group per delimiter on interleaved channel 0: frame 3 at 25 fps
/// gets timestamp 3*90000/25 = 10800. TEARDOWN kills ffmpeg and cancels Closed, ending the GET.
/// </summary>
public static class MediaAmp
{
    private const string Path = "/telvonex-media/media.amp";
    private static readonly ConcurrentDictionary<string, Tunnel> Tunnels = new();

    public static void Map(WebApplication app)
    {
        app.Services.GetRequiredService<CameraState>().Parameters.Set("root.ImageSource.NbrOfSources", "1");
        app.MapGet(Path, GetAsync);
        app.MapPost(Path, PostAsync);
    }

    private static async Task GetAsync(HttpContext context, IHostApplicationLifetime lifetime)
    {
        var cookie = context.Request.Headers["x-sessioncookie"].ToString();
        context.Features.Get<IHttpMinResponseDataRateFeature>()?.MinDataRate = null;
        using var tunnel = new Tunnel(context.Response.Body, context.Request.Query);
        Tunnels[cookie] = tunnel;
        context.Response.ContentType = "application/x-rtsp-tunnelled";
        context.Response.Headers.CacheControl = "no-cache";
        await context.Response.StartAsync();
        await context.Response.Body.FlushAsync();
        using var stop = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted, lifetime.ApplicationStopping);
        try
        {
            await Task.Delay(Timeout.Infinite, CancellationTokenSource.CreateLinkedTokenSource(stop.Token, tunnel.Closed).Token);
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            Tunnels.TryRemove(cookie, out _);
        }
    }

    private static async Task PostAsync(HttpContext context, IHostApplicationLifetime lifetime)
    {
        var cookie = context.Request.Headers["x-sessioncookie"].ToString();
        context.Features.Get<IHttpMinRequestBodyDataRateFeature>()?.MinDataRate = null;
        Tunnel tunnel = null;
        for (var i = 0; i < 50 && !Tunnels.TryGetValue(cookie, out tunnel); i++)
        {
            await Task.Delay(100);
        }

        if (tunnel == null)
        {
            context.Response.StatusCode = StatusCodes.Status404NotFound;
            return;
        }

        var base64 = new StringBuilder();
        var buffer = new byte[4096];
        using var stop = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted, lifetime.ApplicationStopping, tunnel.Closed);
        try
        {
            int read;
            while ((read = await context.Request.Body.ReadAsync(buffer, stop.Token)) > 0)
            {
                base64.Append(Encoding.ASCII.GetString(buffer, 0, read).Where(c => !char.IsWhiteSpace(c)).ToArray());
                var whole = base64.Length / 4 * 4;
                for (var i = 0; i < whole; i += 4)
                {
                    tunnel.Receive(Convert.FromBase64String(base64.ToString(i, 4)));
                }

                base64.Remove(0, whole);
                await tunnel.AnswerAsync();
            }
        }
        catch (Exception e) when (e is OperationCanceledException || e is IOException || e is BadHttpRequestException)
        {
        }
    }

    /// <summary>
    /// One RTSP session in a tunnel.
    /// </summary>
    private sealed class Tunnel : IDisposable
    {
        private readonly Stream output;
        private readonly IQueryCollection query;
        private readonly SemaphoreSlim writeLock = new(1, 1);
        private readonly CancellationTokenSource closed = new();
        private readonly List<byte> received = new();
        private readonly string session = Guid.NewGuid().ToString("N")[..12];
        private readonly Queue<byte[]> firstNals = new();
        private Process ffmpeg;
        private Stream h264;
        private Task streaming;
        private byte[] sps;
        private byte[] pps;
        private string trackUrl;

        public Tunnel(Stream output, IQueryCollection query)
        {
            this.output = output;
            this.query = query;
        }

        public CancellationToken Closed => closed.Token;

        private int Fps => int.TryParse(query["fps"], out var fps) && fps > 0 ? fps : 25;

        public void Receive(byte[] bytes) => received.AddRange(bytes);

        /// <summary>
        /// Answers each complete request received so far.
        /// </summary>
        public async Task AnswerAsync()
        {
            while (true)
            {
                var text = Encoding.ASCII.GetString(received.ToArray());
                var end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (end < 0)
                {
                    return;
                }

                var lines = text[..end].Split("\r\n");
                var headers = lines.Skip(1).Select(l => l.Split(':', 2)).Where(p => p.Length == 2)
                    .GroupBy(p => p[0].Trim(), StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First()[1].Trim(), StringComparer.OrdinalIgnoreCase);
                var length = headers.TryGetValue("Content-Length", out var l) ? int.Parse(l, CultureInfo.InvariantCulture) : 0;
                if (received.Count < end + 4 + length)
                {
                    return;
                }

                received.RemoveRange(0, end + 4 + length);
                var request = lines[0].Split(' ');
                await AnswerAsync(request[0], request.Length > 1 ? request[1] : "*", headers.GetValueOrDefault("CSeq", "0"), headers);
            }
        }

        public void Dispose()
        {
            closed.Cancel();
            try
            {
                ffmpeg?.Kill(true);
            }
            catch (InvalidOperationException)
            {
            }

            ffmpeg?.Dispose();
        }

        private async Task AnswerAsync(string method, string url, string cseq, IDictionary<string, string> headers)
        {
            switch (method)
            {
                case "DESCRIBE":
                    await StartEncoderAsync();
                    var sdp = "v=0\r\no=- " + session + " 1 IN IP4 127.0.0.1\r\ns=Media Presentation\r\nc=IN IP4 0.0.0.0\r\nt=0 0\r\na=control:*\r\na=range:npt=now-\r\n" +
                              "m=video 0 RTP/AVP 96\r\na=control:trackID=1\r\na=rtpmap:96 H264/90000\r\n" +
                              $"a=fmtp:96 packetization-mode=1;profile-level-id={Convert.ToHexString(sps, 1, 3)};sprop-parameter-sets={Convert.ToBase64String(sps)},{Convert.ToBase64String(pps)}\r\n" +
                              $"a=framerate:{Fps}\r\n";
                    await ReplyAsync(cseq, $"Content-Base: {url}/\r\nContent-Type: application/sdp\r\n", sdp);
                    break;
                case "SETUP":
                    trackUrl = url;
                    await ReplyAsync(cseq, $"Transport: RTP/AVP/TCP;unicast;interleaved=0-1\r\nSession: {session};timeout=60\r\n");
                    break;
                case "PLAY":
                    await ReplyAsync(cseq, $"Session: {session}\r\nRange: npt=0.000-\r\nRTP-Info: url={trackUrl};seq=0;rtptime=0\r\n");
                    streaming ??= Task.Run(StreamAsync);
                    break;
                case "TEARDOWN":
                    await ReplyAsync(cseq, $"Session: {session}\r\n");
                    Dispose();
                    break;
                default:
                    await ReplyAsync(cseq, method == "OPTIONS" ? "Public: OPTIONS, DESCRIBE, SETUP, PLAY, TEARDOWN, GET_PARAMETER, SET_PARAMETER\r\n" : headers.ContainsKey("Session") ? $"Session: {session}\r\n" : string.Empty);
                    break;
            }
        }

        private async Task ReplyAsync(string cseq, string headers, string body = "")
        {
            var text = $"RTSP/1.0 200 OK\r\nCSeq: {cseq}\r\n{headers}" + (body.Length > 0 ? $"Content-Length: {Encoding.ASCII.GetByteCount(body)}\r\n" : string.Empty) + "\r\n" + body;
            await WriteAsync(Encoding.ASCII.GetBytes(text));
        }

        private async Task WriteAsync(byte[] data)
        {
            await writeLock.WaitAsync(Closed);
            try
            {
                await output.WriteAsync(data, Closed);
                await output.FlushAsync(Closed);
            }
            finally
            {
                writeLock.Release();
            }
        }

        /// <summary>
        /// Starts ffmpeg and reads until it has given the parameter sets.
        /// </summary>
        private async Task StartEncoderAsync()
        {
            if (ffmpeg != null)
            {
                return;
            }

            var size = (query["resolution"].ToString() is { Length: > 0 } r ? r : "640x480").ToLowerInvariant();
            ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg",
                $"-hide_banner -loglevel error -re -f lavfi -i testsrc=size={size}:rate={Fps} -pix_fmt yuv420p -c:v libx264 -preset ultrafast -tune zerolatency " +
                $"-g {Fps * 2} -bf 0 -bsf:v h264_metadata=aud=insert -f h264 pipe:1")
            { RedirectStandardOutput = true, RedirectStandardInput = true, UseShellExecute = false });
            h264 = ffmpeg.StandardOutput.BaseStream;
            while (sps == null || pps == null)
            {
                var nal = await ReadNalAsync() ?? throw new IOException("ffmpeg gave no stream");
                firstNals.Enqueue(nal);
                sps = (nal[0] & 0x1F) == 7 ? nal : sps;
                pps = (nal[0] & 0x1F) == 8 ? nal : pps;
            }
        }

        private readonly List<byte> pending = new();
        private readonly byte[] readBuffer = new byte[65536];
        private int scanned;

        /// <summary>
        /// The next NAL unit of the Annex B stream, without its start code; null at its end.
        /// </summary>
        private async Task<byte[]> ReadNalAsync()
        {
            while (true)
            {
                var start = StartCode(0);
                if (start.Index >= 0)
                {
                    var next = StartCode(Math.Max(start.Index + start.Length, scanned));
                    if (next.Index >= 0)
                    {
                        var nal = pending.GetRange(start.Index + start.Length, next.Index - start.Index - start.Length).ToArray();
                        pending.RemoveRange(0, next.Index);
                        scanned = 0;
                        return nal;
                    }

                    scanned = Math.Max(0, pending.Count - 3);
                }

                var read = await h264.ReadAsync(readBuffer, Closed);
                if (read == 0)
                {
                    return null;
                }

                pending.AddRange(readBuffer.Take(read));
            }
        }

        private (int Index, int Length) StartCode(int from)
        {
            for (var i = from; i + 3 <= pending.Count; i++)
            {
                if (pending[i] == 0 && pending[i + 1] == 0 && pending[i + 2] == 1)
                {
                    return i > 0 && pending[i - 1] == 0 && i - 1 >= from ? (i - 1, 4) : (i, 3);
                }
            }

            return (-1, 0);
        }

        /// <summary>
        /// Sends the stream as RTP in real time: one access unit (from one AUD to the next) a
        /// frame, its last packet marked.
        /// </summary>
        private async Task StreamAsync()
        {
            ushort sequence = 0;
            long frame = 0;
            var accessUnit = new List<byte[]>();
            try
            {
                while (!Closed.IsCancellationRequested)
                {
                    var nal = firstNals.Count > 0 ? firstNals.Dequeue() : await ReadNalAsync();
                    if (nal == null || ((nal[0] & 0x1F) == 9 && accessUnit.Count > 0))
                    {
                        var timestamp = (uint)(frame++ * 90000 / Fps);
                        var payloads = accessUnit.SelectMany(Packetize).ToList();
                        for (var i = 0; i < payloads.Count; i++)
                        {
                            await WriteAsync(RtpPacket(payloads[i], sequence++, timestamp, i == payloads.Count - 1));
                        }

                        accessUnit.Clear();
                    }

                    if (nal == null)
                    {
                        return;
                    }

                    if ((nal[0] & 0x1F) != 9)
                    {
                        accessUnit.Add(nal);
                    }
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is IOException || e is ObjectDisposedException)
            {
            }
        }

        private static IEnumerable<byte[]> Packetize(byte[] nal)
        {
            const int max = 1400;
            if (nal.Length <= max)
            {
                yield return nal;
                yield break;
            }

            var indicator = (byte)((nal[0] & 0xE0) | 28);
            for (var offset = 1; offset < nal.Length; offset += max)
            {
                var length = Math.Min(max, nal.Length - offset);
                var header = (byte)((offset == 1 ? 0x80 : 0) | (offset + length == nal.Length ? 0x40 : 0) | (nal[0] & 0x1F));
                yield return new[] { indicator, header }.Concat(nal.Skip(offset).Take(length)).ToArray();
            }
        }

        private static byte[] RtpPacket(byte[] payload, ushort sequence, uint timestamp, bool marker)
        {
            var packet = new byte[4 + 12 + payload.Length];
            packet[0] = (byte)'$';
            packet[1] = 0;
            packet[2] = (byte)((12 + payload.Length) >> 8);
            packet[3] = (byte)(12 + payload.Length);
            packet[4] = 0x80;
            packet[5] = (byte)((marker ? 0x80 : 0) | 96);
            packet[6] = (byte)(sequence >> 8);
            packet[7] = (byte)sequence;
            packet[8] = (byte)(timestamp >> 24);
            packet[9] = (byte)(timestamp >> 16);
            packet[10] = (byte)(timestamp >> 8);
            packet[11] = (byte)timestamp;
            packet[12] = 0x12;
            packet[13] = 0x34;
            packet[14] = 0x56;
            packet[15] = 0x78;
            payload.CopyTo(packet, 16);
            return packet;
        }
    }
}
