/*
 * Initialize must run first: it picks the codec, sets the extradata and allocates the packet and
 * both frames. Each ProcessInput call copies one frame into the reused packet. Each successful
 * ProcessDecoderOutput call converts a picture into bgraFrame, which stays the current picture
 * until the next one arrives. The getters copy that picture or hand out a reference to it. Flush
 * drains the decoder at the end of the input, ResetDecoder discards its state, and Dispose frees
 * every native object.
 */
using FFmpeg.AutoGen;
using SkiaSharp;
using Telvonex.Core.Logging;
using Telvonex.FrameDecoding;
using Telvonex.FrameDecoding.DirectXMediaObject;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.Codecs.Av1;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Core.Shared;

/// <summary>
/// Decodes one video stream with FFmpeg (libavcodec, FFmpeg 7 through FFmpeg.AutoGen): frames go in with their
/// start time as the packet time, pictures come out converted to packed BGRA (swscale, with the stream's matrix
/// coefficients) and stamped with the time of their frame. The parameter sets of the media type are the codec's
/// extradata, so the frames may carry them or not.
/// </summary>
public sealed unsafe class FfmpegDecoder : IDisposable
{
    /// <summary>
    /// The 4-byte Annex B start code placed before each H.264/H.265 parameter set in the extradata.
    /// </summary>
    private static readonly byte[] StartCode = { 0, 0, 0, 1 };

    private readonly ILog log = Log.Create();
    private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
    private readonly IObuService obuService;

    private AVCodecContext* codecContext;
    /// <summary>
    /// Reused for every receive and unreferenced after conversion; only bgraFrame keeps pixels
    /// between calls.
    /// </summary>
    private AVFrame* decodedFrame;
    private AVFrame* bgraFrame;
    private AVPacket* packet;
    private SwsContext* scaleContext;
    /// <summary>
    /// swscale colorspace id chosen once in Initialize and applied on every conversion.
    /// </summary>
    private int colorspace;
    /// <summary>
    /// True once a picture has been converted; ResetDecoder sets it back to false even though
    /// bgraFrame still holds the old pixels.
    /// </summary>
    private bool hasImage;

    public FfmpegDecoder(ITelvonexMediaTypeService telvonexMediaTypeService, IObuService obuService)
    {
        this.telvonexMediaTypeService = telvonexMediaTypeService;
        this.obuService = obuService;
    }

    public VideoInformation VideoInformation { get; private set; }

    public AspectRatio ImageAspectRatio { get; private set; }

    /// <summary>
    /// Opens the decoder for the video type; <see cref="NotSupportedException"/> when the FFmpeg libraries can't
    /// be loaded, <see cref="GeneralMediaException"/> when the encoding has no decoder.
    /// </summary>
    public void Initialize(TelvonexMediaType videoType, MatrixCoefficient matrixCoefficient)
    {
        VideoInformation = telvonexMediaTypeService.GetVideoInformation(videoType);
        ImageAspectRatio = VideoInformation.PictureAspectRatio.Abbreviate();
        colorspace = ToSwsColorspace(matrixCoefficient);

        // An unsupported encoding throws here, before any FFmpeg function is called.
        var codecId = ToCodecId(VideoInformation.VideoEncoding);
        AVCodec* codec;
        try
        {
            // The first FFmpeg call; the catch turns a library that can't be loaded into a
            // NotSupportedException.
            codec = ffmpeg.avcodec_find_decoder(codecId);
        }
        catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException || e is NotSupportedException || e is TypeInitializationException)
        {
            throw new NotSupportedException($"The FFmpeg 7 libraries (libavcodec.so.61) could not be loaded: {e.Message}", e);
        }

        if (codec == null)
        {
            throw new GeneralMediaException($"FFmpeg has no decoder for {VideoInformation.VideoEncoding}");
        }

        codecContext = ffmpeg.avcodec_alloc_context3(codec);
        // The extradata must be in place before avcodec_open2, because the decoder reads the
        // parameter sets when it opens.
        SetExtradata(GetExtradata(VideoInformation.ConfigurationData));
        ThrowOnError(ffmpeg.avcodec_open2(codecContext, codec, null), "Could not open the decoder");

        packet = ffmpeg.av_packet_alloc();
        decodedFrame = ffmpeg.av_frame_alloc();
        bgraFrame = ffmpeg.av_frame_alloc();
        log.Debug("FFmpeg decoder opened for {0}", VideoInformation);
    }

    public void ProcessInput(MediaFrame mediaFrame)
    {
        var data = mediaFrame.GetData();
        // av_new_packet allocates data.Length bytes plus FFmpeg's zeroed padding; the frame's
        // bytes are then copied in.
        ThrowOnError(ffmpeg.av_new_packet(packet, data.Length), "Could not allocate a packet");
        fixed (byte* source = data)
        {
            Buffer.MemoryCopy(source, packet->data, data.Length, data.Length);
        }

        // The start time in ticks is the packet time, so the decoder passes it on to the matching
        // picture. Reordered pictures keep their own frame's time. The decode time is left
        // unknown.
        packet->pts = mediaFrame.StartTime.Ticks;
        packet->dts = ffmpeg.AV_NOPTS_VALUE;
        if (mediaFrame.IsSyncPoint)
        {
            packet->flags |= ffmpeg.AV_PKT_FLAG_KEY;
        }

        try
        {
            int result;
            // A decoder that holds pictures not yet taken refuses input; the oldest are taken to make room.
            while ((result = ffmpeg.avcodec_send_packet(codecContext, packet)) == ffmpeg.AVERROR(ffmpeg.EAGAIN))
            {
                // Each pass converts one waiting picture into bgraFrame, replacing the current
                // one. If there is nothing to take, the loop stops and the EAGAIN result is thrown
                // below.
                if (!ProcessDecoderOutput(out _))
                {
                    break;
                }
            }

            ThrowOnError(result, "Could not decode the frame");
        }
        finally
        {
            // Unreferencing frees the packet data but keeps the packet, so the next frame can
            // reuse it.
            ffmpeg.av_packet_unref(packet);
        }
    }

    /// <summary>
    /// Returns false when the frame produced no picture yet, e.g. while the decoder still holds it
    /// for reordering.
    /// </summary>
    public bool DecodeMediaFrame(MediaFrame mediaFrame, out DateTime decodedTime)
    {
        ProcessInput(mediaFrame);
        return ProcessDecoderOutput(out decodedTime);
    }

    /// <summary>
    /// Takes the next decoded picture, if the decoder has one; its time is that of its frame.
    /// </summary>
    public bool ProcessDecoderOutput(out DateTime decodedTime)
    {
        decodedTime = DateTime.MinValue;
        int result = ffmpeg.avcodec_receive_frame(codecContext, decodedFrame);
        // EAGAIN means more input is needed; EOF means the decoder is fully drained after Flush.
        // Both give false instead of an error.
        if (result == ffmpeg.AVERROR(ffmpeg.EAGAIN) || result == ffmpeg.AVERROR_EOF)
        {
            return false;
        }

        ThrowOnError(result, "Could not receive a decoded picture");
        try
        {
            ConvertToBgra();
            // Example: a frame starting at 1 s has pts 10,000,000, and its picture comes back as
            // 10,000,000 ticks, UTC. Negative times are clamped to 0 because DateTime rejects
            // negative ticks.
            var ticks = decodedFrame->best_effort_timestamp != ffmpeg.AV_NOPTS_VALUE ? decodedFrame->best_effort_timestamp : decodedFrame->pts;
            decodedTime = new DateTime(Math.Max(0, ticks), DateTimeKind.Utc);
            hasImage = true;
            return true;
        }
        finally
        {
            ffmpeg.av_frame_unref(decodedFrame);
        }
    }

    /// <summary>
    /// The current picture as a bitmap of its own, corrected to the picture aspect ratio; null before the first
    /// picture.
    /// </summary>
    public SKBitmap? GetCurrentImageAsBitmap()
    {
        if (!hasImage)
        {
            return null;
        }

        // Passes the first buffer's size, the data pointer and the row stride (linesize), which
        // may be wider than width × 4.
        var bitmap = BitmapHelper.CreateBitmapFromPointer(bgraFrame->width, bgraFrame->height,
            (uint)bgraFrame->buf[0]->size, (nint)bgraFrame->data[0], bgraFrame->linesize[0]);
        return BitmapHelper.AdjustAspectRatioWhenNeeded(bitmap, ImageAspectRatio);
    }

    /// <summary>
    /// The current picture as a buffer that the caller owns (a reference, not a copy); null before the first
    /// picture.
    /// </summary>
    public IMediaBuffer? GetCurrentImageAsDirectShowBuffer()
    {
        // av_frame_clone adds a reference to the same BGRA buffer. ConvertToBgra then finds the
        // buffer shared and writes the next picture into a new one.
        return hasImage ? new FfmpegMediaBuffer(ffmpeg.av_frame_clone(bgraFrame)) : null;
    }

    /// <summary>
    /// Ends the input, so the decoder gives out the pictures it still holds.
    /// </summary>
    public void Flush()
    {
        // A null packet puts the decoder into draining. EOF means it already is, so a second Flush
        // doesn't throw. ProcessDecoderOutput then returns pictures until it reports EOF.
        int result = ffmpeg.avcodec_send_packet(codecContext, null);
        if (result != ffmpeg.AVERROR_EOF)
        {
            ThrowOnError(result, "Could not flush the decoder");
        }
    }

    /// <summary>
    /// Forgets all input and pictures, ready for a new group of pictures.
    /// </summary>
    public void ResetDecoder()
    {
        // avcodec_flush_buffers drops buffered packets and pictures and also ends draining, so
        // input can be sent again after Flush.
        ffmpeg.avcodec_flush_buffers(codecContext);
        hasImage = false;
    }

    /// <summary>
    /// Needs Initialize first. Skipping the loop filter and allowing fast decoding trade picture
    /// quality for less CPU.
    /// </summary>
    public void SetToLowCpuUsage()
    {
        codecContext->skip_loop_filter = AVDiscard.AVDISCARD_ALL;
        codecContext->flags2 |= ffmpeg.AV_CODEC_FLAG2_FAST;
    }

    public void Dispose()
    {
        // A null context means Initialize never ran or Dispose already did, so repeated calls do
        // nothing.
        if (codecContext == null)
        {
            return;
        }

        // The FFmpeg free functions take the address of a pointer and null it, so local copies are
        // passed.
        var context = codecContext;
        ffmpeg.avcodec_free_context(&context);
        codecContext = null;
        var frame = decodedFrame;
        ffmpeg.av_frame_free(&frame);
        frame = bgraFrame;
        ffmpeg.av_frame_free(&frame);
        var toFree = packet;
        ffmpeg.av_packet_free(&toFree);
        // sws_freeContext accepts null, which is the case when no picture was ever converted.
        ffmpeg.sws_freeContext(scaleContext);
        scaleContext = null;
    }

    private void ConvertToBgra()
    {
        int width = decodedFrame->width, height = decodedFrame->height;
        // Allocates a new buffer on the first picture or when the size changes.
        // av_frame_get_buffer with alignment 0 lets FFmpeg choose the row alignment.
        if (bgraFrame->width != width || bgraFrame->height != height || bgraFrame->buf[0] == null)
        {
            ffmpeg.av_frame_unref(bgraFrame);
            bgraFrame->format = (int)AVPixelFormat.AV_PIX_FMT_BGRA;
            bgraFrame->width = width;
            bgraFrame->height = height;
            ThrowOnError(ffmpeg.av_frame_get_buffer(bgraFrame, 0), "Could not allocate a picture");
        }
        else
        {
            // A buffer still referenced by a handed-out picture is replaced instead of overwritten.
            ThrowOnError(ffmpeg.av_frame_make_writable(bgraFrame), "Could not allocate a picture");
        }

        // sws_getCachedContext returns the same context while size and formats are unchanged, and
        // replaces it otherwise.
        scaleContext = ffmpeg.sws_getCachedContext(scaleContext, width, height, (AVPixelFormat)decodedFrame->format,
            width, height, AVPixelFormat.AV_PIX_FMT_BGRA, ffmpeg.SWS_BILINEAR, null, null, null);
        var coefficients = ffmpeg.sws_getCoefficients(colorspace);
        // The four coefficients are copied into the fixed-size array the binding expects for
        // sws_setColorspaceDetails.
        var table = new int_array4();
        for (uint i = 0; i < 4; i++)
        {
            table[i] = coefficients[i];
        }
        // Source range comes from the picture: full (JPEG) range gives 1, anything else is treated
        // as limited. The BGRA output is always full range, and the same matrix is used on both
        // sides.
        var fullRange = decodedFrame->color_range == AVColorRange.AVCOL_RANGE_JPEG ? 1 : 0;
        ffmpeg.sws_setColorspaceDetails(scaleContext, table, fullRange, table, 1, 0, 1 << 16, 1 << 16);

        ffmpeg.sws_scale(scaleContext, decodedFrame->data, decodedFrame->linesize, 0, height, bgraFrame->data, bgraFrame->linesize);
    }

    private void SetExtradata(byte[] extradata)
    {
        if (extradata.Length == 0)
        {
            return;
        }

        // FFmpeg requires zeroed padding after extradata; extradata_size counts only the real
        // bytes. The context owns this memory from here on.
        codecContext->extradata = (byte*)ffmpeg.av_mallocz((ulong)(extradata.Length + ffmpeg.AV_INPUT_BUFFER_PADDING_SIZE));
        codecContext->extradata_size = extradata.Length;
        fixed (byte* source = extradata)
        {
            Buffer.MemoryCopy(source, codecContext->extradata, extradata.Length, extradata.Length);
        }
    }

    private static byte[] GetExtradata(IVideoConfigurationData? configurationData)
    {
        switch (configurationData)
        {
            case H264ConfigurationData h264:
                // Each parameter set gets a start code before it. Example: sets of 10 and 4 bytes
                // give 4+10+4+4 = 22 bytes.
                return h264.ParameterSets.SelectMany(set => StartCode.Concat(set.ToByteArray())).ToArray();
            case H265ConfigurationData h265:
                return h265.ParameterSets.SelectMany(set => StartCode.Concat(set.ToByteArray())).ToArray();
            case Av1ConfigurationData av1:
                // AV1 takes the codec private bytes as they are; any other or null configuration
                // gives no extradata.
                return av1.CodecPrivate.ToByteArray();
            default:
                return Array.Empty<byte>();
        }
    }

    private static AVCodecID ToCodecId(VideoEncoding videoEncoding)
    {
        switch (videoEncoding)
        {
            case VideoEncoding.H264:
                return AVCodecID.AV_CODEC_ID_H264;
            case VideoEncoding.H265:
                return AVCodecID.AV_CODEC_ID_HEVC;
            case VideoEncoding.Mpeg4:
                return AVCodecID.AV_CODEC_ID_MPEG4;
            case VideoEncoding.Mjpeg:
                return AVCodecID.AV_CODEC_ID_MJPEG;
            case VideoEncoding.Av1:
                return AVCodecID.AV_CODEC_ID_AV1;
            default:
                throw new GeneralMediaException($"Unsupported video encoding: {videoEncoding}");
        }
    }

    private static int ToSwsColorspace(MatrixCoefficient matrixCoefficient)
    {
        switch (matrixCoefficient)
        {
            case MatrixCoefficient.Bt709:
                return ffmpeg.SWS_CS_ITU709;
            case MatrixCoefficient.Fcc:
                return ffmpeg.SWS_CS_FCC;
            case MatrixCoefficient.Smpte240:
                return ffmpeg.SWS_CS_SMPTE240M;
            case MatrixCoefficient.Bt2020Ncl:
            // Both BT.2020 variants map to the one BT.2020 table; unlisted coefficients fall back
            // to swscale's default.
            case MatrixCoefficient.Bt2020Cl:
                return ffmpeg.SWS_CS_BT2020;
            default:
                return ffmpeg.SWS_CS_DEFAULT;
        }
    }

    private static void ThrowOnError(int result, string message)
    {
        // Negative FFmpeg results are errors; the code is put into the message, zero or positive
        // results pass.
        if (result < 0)
        {
            throw new GeneralMediaException($"{message} (FFmpeg error {result})");
        }
    }
}
