/*
 * Turns decoded video frames into SkiaSharp bitmaps, encodes bitmaps as JPEG, and corrects a
 * picture's aspect ratio. CreateBitmapFromBuffer sends FFmpeg buffers to
 * CreateBitmapFromFfmpegBuffer and reads other buffers through GetBufferAndLength. Both paths end
 * in CreateBitmapFromPointer, which copies the pixels into unmanaged memory that the bitmap owns.
 * When a ratio is given, AdjustAspectRatioWhenNeeded then stretches the height to match it and
 * disposes the bitmap it replaces.
 */
using System.Runtime.InteropServices;
using Telvonex.Core.Contracts;
using Telvonex.FrameDecoding.DirectXMediaObject;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Core;
using FFmpeg.AutoGen;
using SkiaSharp;

namespace Telvonex.FrameDecoding;

public static class BitmapHelper
{
    public static SKBitmap? CreateBitmapFromBuffer(IMediaBuffer sourceBuffer, int width, int height, AspectRatio? imageAspectRatio)
    {
        if (sourceBuffer is FfmpegMediaBuffer ffmpegBuffer)
        {
            return CreateBitmapFromFfmpegBuffer(ffmpegBuffer, imageAspectRatio);
        }

        var hResult = sourceBuffer.GetBufferAndLength(out var buffer, out var length);
        Utility.ThrowExceptionForHResult(hResult, "Failed getting buffer and length");
 
        // An empty buffer yields null without resetting its length.
        if (length == 0)
            return null;
 
        // Rows are assumed to be tightly packed 4-byte pixels; for example, width 1920 gives a
        // stride of 7680.
        var stride = width * 4;
        var actualBitmap = CreateBitmapFromPointer(width, height, length, buffer, stride);

        // Set length to 0 since we don't want to read this data again
        hResult = sourceBuffer.SetLength(0);
        Utility.ThrowExceptionForHResult(hResult, "Failed setting length");
        return imageAspectRatio != null ?
            AdjustAspectRatioWhenNeeded(actualBitmap, imageAspectRatio.Value) :
            actualBitmap;
    }

    public static unsafe SKBitmap CreateBitmapFromPointer(int width, int height, uint length, nint buffer, int linesize)
    {
        // Requires
        Asserter.Requires(height * linesize <= length);
        Asserter.Requires(width * 4 <= linesize);

        var imageInfo = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul);
        var bitmap = new SKBitmap(imageInfo);
        
        // The copy frees the bitmap from the source buffer's lifetime; the release delegate frees
        // it when Skia lets go of the pixels.
        var bufferCopy = Marshal.AllocHGlobal((int)length);
        Buffer.MemoryCopy((void*)buffer, (void*)bufferCopy, length, length);

        bitmap.InstallPixels(
            imageInfo,
            bufferCopy,
            linesize,
            (address, _) => Marshal.FreeHGlobal(address)
        );

        return bitmap;
    }
    
    /// <summary>
    /// The quality value is passed straight to the JPEG encoder, and the encoded bytes are copied
    /// into a new array.
    /// </summary>
    public static byte[] CreateJpegFromBitmap(SKBitmap bitmap, int qualityLevelPercent)
    {
        Parameter.Requires(qualityLevelPercent is >= 0 and <= 100);

        using var image = SKImage.FromBitmap(bitmap);
        using var encodedData = image.Encode(SKEncodedImageFormat.Jpeg, qualityLevelPercent);
        using var bitstream = new MemoryStream();

        encodedData.SaveTo(bitstream);
        return bitstream.ToArray();
    }

    internal static SKBitmap? AdjustAspectRatioWhenNeeded(SKBitmap bmp, AspectRatio imageAspectRatio)
    {
        // A zero component leaves the bitmap unchanged.
        if ((imageAspectRatio.Horizontal == 0) || (imageAspectRatio.Vertical == 0))
        {
            return bmp;
        }

        // The bitmap's own dimensions, passed through Abbreviate, are compared with the target,
        // and an equal ratio returns the same instance.
        var currentAspectRatio = new AspectRatio((uint)bmp.Width, (uint)bmp.Height).Abbreviate();
        if (currentAspectRatio == imageAspectRatio)
        {
            return bmp;
        }

        var resized = ResizeBitmapToAspectRatio(bmp, imageAspectRatio);
        // The input is disposed, so callers must use only the returned bitmap.
        bmp.Dispose();

        return resized;
    }
    
    /// <summary>
    /// The same correction for a System.Drawing bitmap (the DirectX decoders' pictures, Windows only).
    /// </summary>
    internal static System.Drawing.Bitmap AdjustAspectRatioWhenNeeded(System.Drawing.Bitmap bmp, AspectRatio imageAspectRatio)
    {
        if ((imageAspectRatio.Horizontal == 0) || (imageAspectRatio.Vertical == 0))
        {
            return bmp;
        }

        var currentAspectRatio = new AspectRatio((uint)bmp.Width, (uint)bmp.Height).Abbreviate();
        if (currentAspectRatio == imageAspectRatio)
        {
            return bmp;
        }

        // Width is kept and height recomputed: 1920 wide at 4:3 gives 1920 / 4 * 3 = 1440.
        var height = (int)(bmp.Width / (float)imageAspectRatio.Horizontal * imageAspectRatio.Vertical);
        var resized = new System.Drawing.Bitmap(bmp, bmp.Width, height);
        bmp.Dispose();

        return resized;
    }

    internal static unsafe SKBitmap? CreateBitmapFromFfmpegBuffer(FfmpegMediaBuffer ffmpegBuffer, AspectRatio? imageAspectRatio)
    {
        var frame = ffmpegBuffer.Frame;
        // Only the first plane is read, with its whole allocation size passed as the length.
        var bufferSize = frame->buf[0]->size;
        var buffer = (nint)frame->buf[0]->data;
        var linesize = frame->linesize[0];

        var bitmap = CreateBitmapFromPointer(frame->width, frame->height, (uint)bufferSize, buffer, linesize);
        return imageAspectRatio != null ?
            AdjustAspectRatioWhenNeeded(bitmap, imageAspectRatio.Value) :
            bitmap;
    }


    private static SKBitmap ResizeBitmapToAspectRatio(SKBitmap bmp, AspectRatio targetAspectRatio)
    {
        var fromAspectWidth = bmp.Width;
        // For example, 1280 wide at 16:9 gives 1280 / 16 * 9 = 720 rows.
        var fromAspectHeight = (int)(bmp.Width / (float)targetAspectRatio.Horizontal * targetAspectRatio.Vertical);

        return ResizeSkBitmap(bmp, fromAspectWidth, fromAspectHeight);
    }

    private static SKBitmap ResizeSkBitmap(SKBitmap image, int targetWidth, int targetHeight)
    {
        // This two-argument info takes the platform default color type.
        var targetImageInfo = new SKImageInfo(targetWidth, targetHeight);

        return image.Resize(targetImageInfo, SKSamplingOptions.Default);
    }

}
