/*
 * Reads an RTSP stream through FFmpeg and hands out media frames one at a time. Start picks a
 * transport from the URI scheme, or tries every TransportProtocol value in turn, and opens a
 * FormatContext with URL-encoded credentials. Read, CloseStream and the open step all share one
 * lock around that context. The first Read returns a frame built by the media type service from
 * the stream's video and optional audio types, and records the first video information. Later
 * reads pull frames from the context and, for H.264 sync points, throw if the resolution differs
 * from the first one. A static constructor routes FFmpeg's native log output into the logger,
 * filtered by a process-wide level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Web;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.FfmpegMediaStreaming.Private;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using FFmpeg.AutoGen;
using JetBrains.Annotations;

namespace Telvonex.FfmpegMediaStreaming
{
    public sealed class FfmpegRtspReader : IFfmpegRtspReader
    {
        /// <summary>
        /// Passed to ffmpeg.AVERROR to build an I/O result code that OpenStreamWithSpecificProtocol
        /// reports as a connection timeout.
        /// </summary>
        const int ErrorCodeIo = 5;
        const AvLogLevel DefaultAvLogLevel = AvLogLevel.Debug;

        static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(20);

        static readonly ILog Logger;
        /// <summary>
        /// Both delegates live in static fields so the callback handed to native FFmpeg stays
        /// referenced and cannot be garbage collected while FFmpeg may still call it.
        /// </summary>
        static readonly av_log_set_callback_callback LogCallbackHandler;
        static readonly av_log_set_callback_callback_func NativeLogCallbackHandler;
        /// <summary>
        /// Every TransportProtocol value; OpenStream tries them in this order when the URI scheme
        /// does not fix one.
        /// </summary>
        static readonly TransportProtocol[] Protocols;

        /// <summary>
        /// Static and shared by all instances; LogCallback drops any message more verbose than this
        /// level.
        /// </summary>
        static AvLogLevel avLogLevel;

        readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        readonly NetworkCredential credentials;
        readonly object lockObject = new object();

        readonly Uri streamUri;
        readonly TimeSpan timeout;

        /// <summary>
        /// Null before Start succeeds and after any close, and Read returns null while it is null.
        /// </summary>
        [CanBeNull] FormatContext formatContext;
        /// <summary>
        /// First-read state: ReadFrame sets these once, and every later frame's timing and
        /// resolution check depends on them.
        /// </summary>
        bool hasReadFirstFrame;
        DateTime streamStartTime;
        VideoInformation firstVideoInfo;

        public FfmpegRtspReader(
            [NotNull] ITelvonexMediaTypeService telvonexMediaTypeService,
            [NotNull] NetworkCredential credentials,
            [NotNull] Uri streamUri) : this(telvonexMediaTypeService, credentials, streamUri, DefaultTimeout)
        {
        }

        public FfmpegRtspReader(
            [NotNull] ITelvonexMediaTypeService telvonexMediaTypeService,
            [NotNull] NetworkCredential credentials,
            [NotNull] Uri streamUri,
            TimeSpan timeout)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.credentials = credentials;
            this.streamUri = streamUri;
            this.timeout = timeout;
        }

        static unsafe FfmpegRtspReader()
        {
            Logger = Log.Create("FFmpeg");

            LogCallbackHandler = LogCallback;
            NativeLogCallbackHandler = LogCallbackHandler;

            Protocols = (TransportProtocol[])Enum.GetValues(typeof(TransportProtocol));

            SetupLogging();
        }

        [PublicAPI]
        public static AvLogLevel AvLogLevel
        {
            get => avLogLevel;
            set
            {
                avLogLevel = value;
                // The print-level flag is OR'd in so FFmpeg's formatted lines carry the level
                // name, while the stored value still drives filtering in LogCallback.
                ffmpeg.av_log_set_level((int)value | ffmpeg.AV_LOG_PRINT_LEVEL);
            }
        }

        bool IFfmpegRtspReader.HasAudio()
        {
            // False until a stream is open, and false again after it is closed.
            return formatContext?.AudioStreamInfo != null;
        }

        public void Start()
        {
            OpenStream();
        }

        public MediaFrame Read()
        {
            // Holding the lock keeps CloseStream from disposing the context in the middle of a
            // read.
            lock (lockObject)
            {
                if (formatContext == null)
                {
                    return null;
                }

                MediaFrame frame;
                // ReadFrame yields null when no frame came back, so this loops until one does;
                // exceptions leave through the lock and end the read.
                do
                {
                    frame = ReadFrame();
                } while (frame == null);

                // Called once for each returned frame, including the first frame that only carries
                // media types.
                formatContext.OnFrameReceived();

                return frame;
            }
        }

        /// <summary>
        /// EndStreaming, AbortStreaming and Dispose all close the same way, and repeated calls do
        /// nothing because the context is null after the first.
        /// </summary>
        public void EndStreaming()
        {
            CloseStream();
        }

        public void AbortStreaming()
        {
            CloseStream();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(FfmpegRtspReader),
                GetHashCode(),
                new Dictionary<string, string>
                {
                    { "streamUri", streamUri.ToString() }
                });
        }

        public void Dispose()
        {
            CloseStream();
        }

        void CloseStream()
        {
            Log.Debug($"Closing stream");
            lock (lockObject)
            {
                formatContext?.Dispose();
                formatContext = null;
            }
        }

        void OpenStream()
        {
            // Throws for an unknown scheme before any connection is attempted.
            bool protocolLocked = TryGetProtocolFromUri(streamUri, out var protocol);

            // The scheme is forced back to rtsp because rtsphttp, rtspudp and rtsptcp only choose
            // the transport; the credentials are URL-encoded so characters such as '@' or ':' in
            // them do not break the URI.
            Uri uriWithPassword = new UriBuilder(streamUri)
            {
                Scheme = "rtsp",
                UserName = HttpUtility.UrlEncode(credentials.UserName),
                Password = HttpUtility.UrlEncode(credentials.Password)
            }.Uri;

            Logger.Debug(
                "Opening stream '{0}' with the {1} protocol",
                streamUri.AbsoluteUri,
                protocol?.ToString() ?? "Automatic");

            // With no fixed protocol, each transport is tried and the first that opens wins.
            if (!protocolLocked)
            {
                List<Exception> exceptions = new List<Exception>(Protocols.Length);
                foreach (TransportProtocol transportProtocol in Protocols)
                {
                    try
                    {
                        OpenStreamWithSpecificProtocol(transportProtocol, uriWithPassword);
                    }
                    catch (UnauthorizedAccessMediaException)
                    {
                        // Not an error about the protocol
                        throw;
                    }
                    catch (MediaException exception)
                    {
                        // Other media failures are collected so the final error can report every
                        // attempt.
                        exceptions.Add(exception);
                        Logger.Debug($"Failed to connect to stream with protocol '{transportProtocol}': {exception}");
                        continue;
                    }

                    return;
                }

                // Reached only when every protocol failed.
                throw new GeneralMediaException(
                    $"Failed to connect to stream", new AggregateException(exceptions));
            }

            // TryGetProtocolFromUri returned true here, so protocol holds a value.
            OpenStreamWithSpecificProtocol(protocol.Value, uriWithPassword);
        }

        void OpenStreamWithSpecificProtocol(TransportProtocol protocol, Uri uriWithPassword)
        {
            try
            {
                using FormatDictionary openOptions = new FormatDictionary
                {
                    { "allowed_media_types", "video+audio" },
                    { "rtsp_transport", GetTransportProtocols(protocol) }
                };

                lock (lockObject)
                {
                    // A failed Open throws before this assignment, so any earlier context stays in
                    // place.
                    formatContext = FormatContext.Open(uriWithPassword, openOptions, timeout);
                }
            }
            catch (FfmpegMediaException e) when (e.Result == ffmpeg.AVERROR_HTTP_UNAUTHORIZED)
            {
                throw new UnauthorizedAccessMediaException("Unauthorized", e);
            }
            catch (FfmpegMediaException e) when (e.Result == ffmpeg.AVERROR_EXIT ||
                                                 e.Result == ffmpeg.AVERROR(ErrorCodeIo))
            {
                throw new RtspMediaException("Timed out when connecting to stream", e);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw new GeneralMediaException("Failed to connect to stream", e);
            }
        }

        [NotNull]
        static string GetTransportProtocols(TransportProtocol protocol)
        {
            // Gives the value FFmpeg expects for its rtsp_transport option.
            switch (protocol)
            {
                case TransportProtocol.Http:
                    return "http";
                case TransportProtocol.Tcp:
                    return "tcp";
                case TransportProtocol.Udp:
                    return "udp";
                default:
                    throw new ArgumentOutOfRangeException(nameof(protocol), protocol, null);
            }
        }

        [CanBeNull]
        MediaFrame ReadFrame()
        {
            Parameter.RequiresNotNull(formatContext);

            // The first call reads no packet; it returns a frame describing the stream's media
            // types instead.
            if (!hasReadFirstFrame)
            {
                // Taken at the first read and passed to every later formatContext.ReadFrame call.
                streamStartTime = DateTime.UtcNow;

                hasReadFirstFrame = true;
                MediaFrame firstFrame = CreateMediaTypeFrame(formatContext, telvonexMediaTypeService);

                IReadOnlyList<TelvonexMediaType> mediaTypes =
                    telvonexMediaTypeService.GetMediaTypes(firstFrame);
                // Every later resolution check compares against this value, so a stream without
                // readable video information is rejected here.
                firstVideoInfo = telvonexMediaTypeService.TryGetVideoInformation(mediaTypes);
                if (firstVideoInfo == null)
                {
                    throw new GeneralMediaException("Failed to get video information from first frame");
                }

                return firstFrame;
            }

            MediaFrame frame = formatContext.ReadFrame(streamStartTime);
            ThrowIfFrameIsNotSameResolution(frame);

            return frame;
        }

        /// <summary>
        /// Only H.264 video sync points are checked; null frames, other encodings, audio and
        /// non-sync frames pass through unchanged.
        /// </summary>
        void ThrowIfFrameIsNotSameResolution([CanBeNull] MediaFrame frame)
        {
            if (frame == null)
            {
                return;
            }

            if (firstVideoInfo.VideoEncoding != VideoEncoding.H264)
            {
                return;
            }

            if (frame.MajorFormat != MajorFormat.Video)
            {
                return;
            }

            if (!frame.IsSyncPoint)
            {
                return;
            }

            // The frame data is split on three-byte start codes to find NAL units that may carry
            // new parameter sets.
            IReadOnlyList<DataSpan> nalUnits =
                NalUnitPrefixService.GetNalUnits(frame.Data, NalUnitPrefixFormat.ThreeByteStartCode);
            TelvonexMediaType mediaType = GetH264MediaTypeOrDefault(nalUnits);
            // Null means no media type could be built from these units, so nothing is compared.
            if (mediaType == null)
            {
                return;
            }

            VideoInformation info = telvonexMediaTypeService.GetVideoInformation(mediaType);
            if (info.Resolution != firstVideoInfo.Resolution)
            {
                throw new GeneralMediaException(
                    $"Unexpected change in resolution. Expected {firstVideoInfo.Resolution} but got {info.Resolution}");
            }
        }

        [CanBeNull]
        TelvonexMediaType GetH264MediaTypeOrDefault(IReadOnlyList<DataSpan> nalUnits)
        {
            try
            {
                // Only the resolution is needed, so frame rate and the remaining arguments are
                // left empty or default.
                return telvonexMediaTypeService.CreateH264VideoType(nalUnits, null, default, default);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // A failure to parse the units only skips the check; it does not end the stream.
                return null;
            }
        }

        static MediaFrame CreateMediaTypeFrame([NotNull] FormatContext formatContext,
                                               ITelvonexMediaTypeService telvonexMediaTypeService)
        {
            // The video type always comes first; an audio type is appended only when the stream
            // has audio.
            var telvonexMediaTypes = new List<TelvonexMediaType>
            {
                GetVideoTelvonexMediaType(telvonexMediaTypeService, formatContext.VideoStreamInfo)
            };

            AudioStreamInfo audioStreamInfo = formatContext.AudioStreamInfo;
            if (audioStreamInfo != null)
            {
                telvonexMediaTypes.Add(GetAudioTelvonexMediaType(telvonexMediaTypeService, audioStreamInfo));
            }

            return telvonexMediaTypeService.CreateMediaTypeFrame(telvonexMediaTypes);
        }

        [ContractAnnotation("=> false,protocol:null;=> true,protocol:notnull")]
        static bool TryGetProtocolFromUri(Uri uri, out TransportProtocol? protocol)
        {
            switch (uri.Scheme)
            {
                case "rtsp" when uri.Port == 80:
                    protocol = TransportProtocol.Http;
                    return true;
                case "rtsp":
                    break;
                case "rtsphttp":
                    protocol = TransportProtocol.Http;
                    return true;
                case "rtspudp":
                    protocol = TransportProtocol.Udp;
                    return true;
                case "rtsptcp":
                    protocol = TransportProtocol.Tcp;
                    return true;
                default:
                    throw new GeneralMediaException("Unrecognized schema " + uri.Scheme);
            }

            protocol = null;
            return false;
        }

        static TelvonexMediaType GetVideoTelvonexMediaType([NotNull] ITelvonexMediaTypeService telvonexMediaTypeService,
                                                   [NotNull] VideoStreamInfo info)
        {
            switch (info.CodecId)
            {
                case AVCodecID.AV_CODEC_ID_MJPEG:
                {
                    Resolution resolution = info.Resolution;

                    // A zero width or height means FFmpeg did not report a size, and the media
                    // type cannot be built without one.
                    if (resolution.Width == 0 || resolution.Height == 0)
                    {
                        throw new GeneralMediaException("Failed to get video resolution from stream");
                    }

                    return telvonexMediaTypeService.CreateMjpegVideoType(
                        resolution,
                        info.SampleAspectRatio,
                        info.FramesPerSecond);
                }

                case AVCodecID.AV_CODEC_ID_H264:
                {
                    // The stream's extra data holds the H.264 parameter sets, split here on
                    // four-byte start codes, unlike frame data, which is split on three-byte ones.
                    byte[] extraData = info.ExtraData;

                    if (extraData == null)
                    {
                        throw new MissingDataMediaException("No extra data found for stream");
                    }

                    return telvonexMediaTypeService.CreateH264VideoType(
                        NalUnitPrefixService.GetNalUnits(extraData, NalUnitPrefixFormat.FourByteStartCode),
                        info.FramesPerSecond,
                        DirectShowMediaSubtype.H264, null);
                }

                default:
                    throw new ArgumentOutOfRangeException($"Unknown codec '{info.CodecId}");
            }
        }

        static TelvonexMediaType GetAudioTelvonexMediaType([NotNull] ITelvonexMediaTypeService telvonexMediaTypeService,
                                                   [NotNull] AudioStreamInfo info)
        {
            switch (info.CodecId)
            {
                case AVCodecID.AV_CODEC_ID_ADPCM_G726LE:
                    // The bit rate is narrowed from long to uint for the media type service.
                    return telvonexMediaTypeService.CreateG726AudioType((uint)info.BitRate);
                case AVCodecID.AV_CODEC_ID_PCM_MULAW: return telvonexMediaTypeService.CreateG711AudioType();
                case AVCodecID.AV_CODEC_ID_AAC:
                    return telvonexMediaTypeService.CreateAacAudioType(
                        (byte)info.ChannelCount, (uint)info.BitRate, (uint)info.SampleRate);
                default:
                    throw new ArgumentOutOfRangeException($"Unknown codec '{info.CodecId}");
            }
        }

        static unsafe void SetupLogging()
        {
            // Goes through the property so FFmpeg's native level is set as well as the stored one.
            AvLogLevel = DefaultAvLogLevel;
            ffmpeg.av_log_set_callback(NativeLogCallbackHandler);
        }

        static unsafe void LogCallback(void* p0,
                                       int level,
                                       string format,
                                       byte* vl)
        {
            // FFmpeg levels grow with verbosity, so any message more verbose than the configured
            // level is dropped before formatting.
            var logLevel = (AvLogLevel)level;
            if (logLevel > avLogLevel)
            {
                return;
            }

            const int lineSize = 1024;
            // Each message is formatted into a 1024-byte stack buffer, so longer lines are cut to
            // fit.
            byte* lineBuffer = stackalloc byte[lineSize];
            // In/out flag for av_log_format_line2; starting at 1 asks it to add the context prefix
            // to the line.
            int* printPrefix = stackalloc[] { 1 };
            ffmpeg.av_log_format_line2(p0, level, format, vl, lineBuffer, lineSize, printPrefix);
            var line = Marshal.PtrToStringAnsi((IntPtr)lineBuffer) ?? string.Empty;
            // Newlines are removed so each FFmpeg message becomes a single log entry.
            line = line.Replace(Environment.NewLine, string.Empty).Replace("\n", string.Empty);

            switch (logLevel)
            {
                case AvLogLevel.Panic:
                case AvLogLevel.Fatal:
                case AvLogLevel.Error:
                    Logger.Error(line);
                    break;
                case AvLogLevel.Warning:
                    Logger.Warn(line);
                    break;
                case AvLogLevel.Debug:
                    Logger.Debug(line);
                    break;
                case AvLogLevel.Info:
                    Logger.Info(line);
                    break;
                default:
                    // Levels with no case of their own, such as the most verbose ones, are logged
                    // as trace.
                    Logger.Trace(line);
                    break;
            }
        }
    }
}
