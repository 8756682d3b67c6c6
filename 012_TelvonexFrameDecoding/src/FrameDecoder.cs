using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.FrameDecoding.DirectXMediaObject;
using Telvonex.FrameDecoding.Private;
using FFmpeg.AutoGen;
using JetBrains.Annotations;
using System.Runtime.InteropServices;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Core;
using Telvonex.MediaStreaming.Core.Shared;
using SkiaSharp;
using Resolution = Telvonex.MediaStreaming.Resolution;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.FrameDecoding;

/// <summary>
/// Decodes a GOP and hands out images at the requested times. Initialize must be called before any
/// decoding or property access.
/// </summary>
public class FrameDecoder : IDisposable
{
    private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
    private readonly IObuService obuService;
    
    private bool isDisposed;
    private FfmpegDecoder? nativeDecoder;

    public FrameDecoder(ITelvonexMediaTypeService telvonexMediaTypeService, IObuService obuService)
    {
        this.telvonexMediaTypeService = telvonexMediaTypeService;
        this.obuService = obuService;
    }

    public Resolution Resolution => nativeDecoder!.VideoInformation.Resolution;
    public AspectRatio ImageAspectRatio => nativeDecoder!.ImageAspectRatio;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public void Initialize(TelvonexMediaType videoType, MatrixCoefficient matrixCoefficient)
    {
        nativeDecoder = new FfmpegDecoder(telvonexMediaTypeService, obuService);
        nativeDecoder.Initialize(videoType, matrixCoefficient);
    }

    /// <summary>
    /// Each bitmap is disposed once the callback returns, so the callback must copy anything it
    /// needs to keep. Returns the number of frames the decoder produced.
    /// </summary>
    public int DecodeManyBitmaps(IReadOnlyList<MediaFrame> fullGop, IReadOnlyList<DateTime> timestamps,
        Action<(SKBitmap Bitmap, DateTime Timestamp)> action)
    {
        return DecodeMany(fullGop, timestamps, decoder => decoder.GetCurrentImageAsBitmap(), tuple =>
        {
            try
            {
                action(tuple);
            }
            finally
            {
                tuple.Data.Dispose();
            }
        });
    }

    /// <summary>
    /// Unlike the bitmap path, buffers are not released here after the callback runs.
    /// </summary>
    public void DecodeManyDirectShowBuffers(IReadOnlyList<MediaFrame> fullGop, IReadOnlyList<DateTime> timestamps,
        Action<(IMediaBuffer SourceBuffer, DateTime Timestamp)> action)
    {
        DecodeMany(fullGop, timestamps,
            decoder => decoder.GetCurrentImageAsDirectShowBuffer(), action);
    }

    public void DecodeOneDirectShowBuffer(IReadOnlyList<MediaFrame> fullGop, DateTime timestamp, Action<IMediaBuffer?> action)
    {
        DecodeManyDirectShowBuffers(fullGop, new[]{timestamp},
            tuple => action(tuple.SourceBuffer));
    }
    
    public void DecodeOne(IReadOnlyList<MediaFrame> fullGop, DateTime timestamp, Action<SKBitmap?> action)
    {
        DecodeManyBitmaps(fullGop, new[]{timestamp},
            tuple => action(tuple.Bitmap));
    }
    
    public void ProcessFrame([NotNull] MediaFrame mediaFrame)
    {
        Parameter.RequiresNotNull(mediaFrame);
        ThrowIfDisposed();
        nativeDecoder!.ProcessInput(mediaFrame);
    }

    /// <summary>
    /// When no frame is ready, the time is set to DateTime.MinValue.
    /// </summary>
    public bool TryReceiveBuffer([CanBeNull] out IMediaBuffer? buffer, out DateTime decodedFrameTime)
    {
        ThrowIfDisposed();

        if (nativeDecoder!.ProcessDecoderOutput(out decodedFrameTime))
        {
            buffer = nativeDecoder.GetCurrentImageAsDirectShowBuffer();
            return true;
        }
        
        buffer = null;
        decodedFrameTime = DateTime.MinValue;
        return false;
    }

    /// <summary>
    /// Only RGB32 and RGB24 are accepted. The format block is allocated with CoTaskMem and belongs
    /// to the caller.
    /// </summary>
    public AmMediaType GetMatchingOutputMediaType(Guid desiredMediaSubType)
    {
        int bytesPerPixel;
        if (desiredMediaSubType == MediaSubtypes.Rgb32)
        {
            // Used to compute SizeImage, e.g. 1920x1080 at 4 bytes per pixel gives 8294400.
            bytesPerPixel = 4;
        }
        else if (desiredMediaSubType == MediaSubtypes.Rgb24)
        {
            bytesPerPixel = 3;
        }
        else
        {
            throw new GeneralMediaException($"Unsupported media subtype: {desiredMediaSubType}");
        }
        
        var mediaType = new AmMediaType
        {
            majorType = MediaSubtypes.Video,
            subType = desiredMediaSubType,
            formatType = MediaSubtypes.VideoInfoHeader2,
        };
        
        var videoInfo = new VideoInfoHeader2
        {
            PictureAspectRatioX = nativeDecoder!.VideoInformation.PictureAspectRatio.Horizontal,
            PictureAspectRatioY = nativeDecoder.VideoInformation.PictureAspectRatio.Vertical,
            BitmapInfo = new BitmapInfoHeader
            {
                Size = (uint)Marshal.SizeOf<BitmapInfoHeader>()
            }
        };

        var width = (int)nativeDecoder.VideoInformation.Resolution.Width;
        var height = (int)nativeDecoder.VideoInformation.Resolution.Height;

        videoInfo.BitmapInfo.Width = width;
        videoInfo.BitmapInfo.Height = height;

        var frameByteSize = width * height * bytesPerPixel;
        videoInfo.BitmapInfo.SizeImage = (uint)frameByteSize;
            
        mediaType.formatPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf<VideoInfoHeader2>());
        mediaType.formatSize = Marshal.SizeOf<VideoInfoHeader2>();
        Marshal.StructureToPtr(videoInfo, mediaType.formatPointer, false);

        return mediaType;
    }

    public void SetToLowCpuUsage()
    {
        nativeDecoder!.SetToLowCpuUsage();
    }

    public void Flush()
    {
        nativeDecoder!.Flush();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!isDisposed)
        {
            if (disposing)
            {
                nativeDecoder?.Dispose();
            }

            isDisposed = true;
        }
    }

    /// <summary>
    /// Timestamps are expected in ascending order, because the queue only releases its head once a
    /// decoded time reaches it.
    /// </summary>
    private int DecodeMany<T>(IReadOnlyList<MediaFrame> fullGop, IReadOnlyList<DateTime> timestamps, Func<FfmpegDecoder, T> fetchFunc, Action<(T Data, DateTime Timestamp)> action)
    {
        // Requires
        Parameter.Requires(fullGop.Count >= 1);
        Parameter.Requires(timestamps.Count >= 1);
        
        ThrowIfDisposed();
        var queue = new Queue<DateTime>(timestamps);

        // This is required by our decoders
        if (!fullGop.First().IsSyncPoint)
        {
            throw new GeneralMediaException("First frame to decode must be a syncpoint");
        }

        // The decoder is reset so that state left over from an earlier GOP cannot leak into this
        // one.
        fullGop = FilterGopOnFFrames(fullGop, timestamps);
        nativeDecoder!.ResetDecoder();


        var decodedFrames = 0;
        foreach (var mediaFrame in fullGop)
        {
            if (!nativeDecoder.DecodeMediaFrame(mediaFrame, out var currentTime))
            {
                continue;
            }
                
            decodedFrames += 1;
                
            // One decoded frame can satisfy several timestamps, and each one receives the image
            // current at that moment.
            while (!queue.IsEmpty() && queue.Peek() <= currentTime)
            {
                action((fetchFunc(nativeDecoder!), queue.Dequeue()));
            }

            if (queue.IsEmpty())
            {
                break;
            }

        }

        // Frames the decoder still holds after input ends are flushed out here.
        foreach (var (data, time) in DrainOutput(queue, fetchFunc))
        {
            action((data, time));
        }
        
        // Output remaining timestamps if we have any
        while (!queue.IsEmpty())
        {
            action((fetchFunc(nativeDecoder!), queue.Dequeue()));
        }

        return decodedFrames;

    }

    /// <summary>
    /// Keeps the first frame, then only the frames in intervals between F-frames or key frames that
    /// contain a requested timestamp, so intervals with no request are skipped.
    /// </summary>
    private static IReadOnlyList<MediaFrame> FilterGopOnFFrames(
        IReadOnlyList<MediaFrame> fullGop,
        IReadOnlyList<DateTime> timestamps)
    {
        // If no frame is of type FFrame. i.e. they are all BFrames then we proceed with the full gop
        if (fullGop.All(frame => frame.FrameType != FrameType.FFrame))
        {
            return fullGop;
        }
        
        // Get only the FFrames from fullGop
        var ffFrames = fullGop
            .Where(f => f.FrameType == FrameType.FFrame || f.FrameType == FrameType.KeyFrame)
            .ToList();

        // Create a new list to store the filtered frames
        var filteredGop = new List<MediaFrame>();

        // Always add the first frame from fullGop, which should be an FFrame
        filteredGop.Add(fullGop.First());

        // Iterate through each each F-frame to check for timestamps between them
        for (var i = 0; i < ffFrames.Count - 1; i++)
        {
            var currentFrame = ffFrames[i];
            var nextFFrame = ffFrames[i + 1];

            // Filter frames that are B-frames between currentFrame and nextFFrame
            var framesBetween = fullGop
                .Where(m => m.FrameType != FrameType.KeyFrame)
                .Where(m => m.StartTime >= currentFrame.StartTime && m.StartTime < nextFFrame.StartTime)
                .Where(m => timestamps.Any(timestamp => timestamp >= currentFrame.StartTime && timestamp < nextFFrame.StartTime))
                .ToList();
            
            filteredGop.AddRange(framesBetween);
        }
        
        var lastFFrame = ffFrames.Last();
        var remainingFrames = fullGop
            .Where(m => m.FrameType != FrameType.KeyFrame)
            .Where(m => m.StartTime >= lastFFrame.StartTime)
            .Where(m => timestamps.Any(timestamp => timestamp >= lastFFrame.StartTime))
            .ToList();
        
        // Add remaining frames with timestamps greater than or equal to nextFFrame.StartTime
        filteredGop.AddRange(remainingFrames);

        return filteredGop;
    }
    
    // This method is quite long, because we implement our own streaming logic on top
    // of FFmpegs low-latency streaming logic.
    // It goes as follows: After ingesting 1 or many frames, FFmpeg will buffer a few frames it has decoded
    // to essentially have a queue of decoded frames that are ready to be sent. Unfortunately some video codecs
    // in combination with some files/streams will contain frames that FFmpeg doesn't immediately output during ingestion
    // but instead it waits a little while before making them available for querying.
    // This event is impossible to know without querying FFmpeg, and can lead to deadlocks and getting stuck 
    // forever waiting for "missing frames".
    // To work around this problem we poll FFmpeg for sent available frames while ingesting and then afterwards
    // we poll and "drain" any remaining frames from FFmpeg. Polling frames "too many times" will give
    // negative or error return code, which stops the polling and condition.
    private IEnumerable<(T Data, DateTime Timestamp)> DrainOutput<T>(Queue<DateTime> times, Func<FfmpegDecoder, T> fetchFunc)
    {
        // Flushing switches the decoder into drain mode, and it stops once output returns false.
        nativeDecoder!.Flush();

        while (!times.IsEmpty())
        {
            if (!nativeDecoder.ProcessDecoderOutput(out var currentTime))
            {
                // If we are here, then we are flushed and can't get any more frames
                break;
            }

            while (!times.IsEmpty() && times.Peek() <= currentTime)
            {
                yield return (fetchFunc(nativeDecoder), times.Dequeue());
            }
        }
    }
    
    private void ThrowIfDisposed()
    {
        if (isDisposed)
            throw new ObjectDisposedException(GetType().FullName);
    }
}
