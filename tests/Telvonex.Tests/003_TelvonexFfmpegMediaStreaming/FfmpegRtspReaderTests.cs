using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using FFmpeg.AutoGen;
using Telvonex.FfmpegMediaStreaming;
using Telvonex.FfmpegMediaStreaming.Private;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using Xunit;

namespace Telvonex.Tests.FfmpegMediaStreaming
{
    /// <summary>
    /// Stand-ins for the FFmpeg functions that opening a stream calls (FFmpeg 7 isn't on this machine): every
    /// open is recorded with its address and its rtsp_transport option and fails with a negative
    /// <see cref="OpenResult"/>; otherwise it gives one H.264 stream whose reads return <see cref="ReadResult"/>.
    /// </summary>
    internal static unsafe class FfmpegStandIn
    {
        public static readonly List<(string Url, string Transport)> Opens = new List<(string, string)>();
        public static int OpenResult;
        public static int ReadResult;
        private static string transport;

        static FfmpegStandIn()
        {
            vectors.av_log_set_level = level => { };
            vectors.av_log_set_callback = callback => { };
            vectors.av_dict_set = (pm, key, value, flags) =>
            {
                if (key == "rtsp_transport") transport = value;
                return 0;
            };
            vectors.av_packet_alloc = () => (AVPacket*)NativeMemory.AllocZeroed((nuint)sizeof(AVPacket));
            vectors.av_packet_free = packet => { NativeMemory.Free(*packet); *packet = null; };
            vectors.avformat_alloc_context = () => (AVFormatContext*)NativeMemory.AllocZeroed((nuint)sizeof(AVFormatContext));
            vectors.avformat_free_context = context => NativeMemory.Free(context);
            vectors.avformat_open_input = (context, url, format, options) =>
            {
                Opens.Add((url, transport));
                if (OpenResult >= 0)
                {
                    var streams = (AVStream**)NativeMemory.AllocZeroed((nuint)sizeof(AVStream*));
                    streams[0] = (AVStream*)NativeMemory.AllocZeroed((nuint)sizeof(AVStream));
                    streams[0]->codecpar = (AVCodecParameters*)NativeMemory.AllocZeroed((nuint)sizeof(AVCodecParameters));
                    streams[0]->codecpar->codec_id = AVCodecID.AV_CODEC_ID_H264;
                    (*context)->streams = streams;
                    (*context)->nb_streams = 1;
                    return OpenResult;
                }
                NativeMemory.Free(*context);
                *context = null;
                return OpenResult;
            };
            vectors.avformat_find_stream_info = (context, options) => 0;
            vectors.av_read_frame = (context, packet) => ReadResult;
            vectors.avformat_close_input = context => { NativeMemory.Free(*context); *context = null; };
            vectors.av_strerror = (error, buffer, size) =>
            {
                var text = Encoding.ASCII.GetBytes("stand-in error\0");
                Marshal.Copy(text, 0, (IntPtr)buffer, text.Length);
                return 0;
            };
        }

        public static void Reset(int openResult)
        {
            Opens.Clear();
            OpenResult = openResult;
        }
    }

    [Collection("FFmpeg")]
    public class FfmpegRtspReaderTests
    {
        private static readonly NetworkCredential Credentials = new NetworkCredential("a b", "p@ss");

        [Fact]
        public void AutomaticTransportTriesEveryProtocolWithTheEncodedLogin()
        {
            FfmpegStandIn.Reset(ffmpeg.AVERROR(111));
            var reader = new FfmpegRtspReader(null, Credentials, new Uri("rtsp://127.0.0.1:8554/stream"));

            var e = Assert.Throws<GeneralMediaException>(reader.Start);

            Assert.Equal(new[] { "http", "tcp", "udp" }, FfmpegStandIn.Opens.Select(o => o.Transport));
            Assert.Equal(3, Assert.IsType<AggregateException>(e.InnerException).InnerExceptions.Count);
            Assert.All(FfmpegStandIn.Opens, o => Assert.StartsWith("rtsp://a+b:p%40ss@127.0.0.1:8554/stream", o.Url));
        }

        [Fact]
        public void SchemeOrPort80FixesTheTransportAndUnknownSchemesAreRefused()
        {
            FfmpegStandIn.Reset(ffmpeg.AVERROR(111));
            Assert.Throws<GeneralMediaException>(new FfmpegRtspReader(null, Credentials, new Uri("rtsp://127.0.0.1:80/stream")).Start);
            Assert.Throws<GeneralMediaException>(new FfmpegRtspReader(null, Credentials, new Uri("rtsptcp://127.0.0.1:8554/stream")).Start);
            Assert.Equal(new[] { "http", "tcp" }, FfmpegStandIn.Opens.Select(o => o.Transport));
            Assert.All(FfmpegStandIn.Opens, o => Assert.StartsWith("rtsp://", o.Url));

            FfmpegStandIn.Reset(0);
            var e = Assert.Throws<GeneralMediaException>(new FfmpegRtspReader(null, Credentials, new Uri("http://127.0.0.1/stream")).Start);
            Assert.Contains("Unrecognized schema", e.Message);
            Assert.Empty(FfmpegStandIn.Opens);
        }

        [Fact]
        public void ReadingAtTheEndOfTheStreamGivesAnEndOfStreamFrame()
        {
            FfmpegStandIn.Reset(0);
            FfmpegStandIn.ReadResult = ffmpeg.AVERROR_EOF;
            using var options = new FormatDictionary();
            using var context = FormatContext.Open(new Uri("rtsp://127.0.0.1:8554/stream"), options, TimeSpan.FromSeconds(5));

            Assert.Equal(MajorFormat.EndOfStream, context.ReadFrame(DateTime.UtcNow).MajorFormat);
        }

        [Fact]
        public void RefusedLoginEndsTheProtocolSearch()
        {
            FfmpegStandIn.Reset(ffmpeg.AVERROR_HTTP_UNAUTHORIZED);

            Assert.Throws<UnauthorizedAccessMediaException>(new FfmpegRtspReader(null, Credentials, new Uri("rtsp://127.0.0.1:8554/stream")).Start);
            Assert.Single(FfmpegStandIn.Opens);
        }
    }
}
