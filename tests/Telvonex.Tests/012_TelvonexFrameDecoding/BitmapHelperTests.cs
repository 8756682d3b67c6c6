/*
 * Tests the bitmap helpers of the frame decoder. A raw BGRA buffer is turned into a bitmap
 * stretched to a display aspect ratio, and the buffer is emptied in the process. A bitmap whose
 * ratio already matches, or whose ratio is unknown, is returned as the same instance. JPEG
 * encoding is checked for the file signature, a size that grows with quality, and refusal of a
 * quality out of range.
 */
using System.Runtime.InteropServices;
using SkiaSharp;
using Telvonex.Core.Contracts;
using Telvonex.FrameDecoding;
using Telvonex.FrameDecoding.DirectXMediaObject;
using Telvonex.MediaStreaming;
using Xunit;

namespace Telvonex.Tests.FrameDecoding
{
    public class BitmapHelperTests
    {
        [Fact]
        public void DecodedBufferBecomesBitmapCorrectedToTheAspectRatio()
        {
            // A 4x2 BGRA picture in a DirectShow buffer, shown at 1:1: the bitmap keeps the width, gets height 4.
            const int width = 4, height = 2;
            using var buffer = new MediaBuffer(width * height * 4);
            buffer.GetBufferAndLength(out var pointer, out _);
            var pixels = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i += 4)
            {
                // The bytes are written in blue, green, red, alpha order, so the pixel read back
                // is the colour (0x30, 0x20, 0x10).
                pixels[i] = 0x10; pixels[i + 1] = 0x20; pixels[i + 2] = 0x30; pixels[i + 3] = 0xFF;
            }
            Marshal.Copy(pixels, 0, pointer, pixels.Length);
            buffer.SetLength((uint)pixels.Length);

            using var bitmap = BitmapHelper.CreateBitmapFromBuffer(buffer, width, height, new AspectRatio(1, 1));

            Assert.NotNull(bitmap);
            Assert.Equal(4, bitmap.Width);
            // At 1:1 the width of 4 is kept and the height becomes 4 / (1/1) = 4, up from 2.
            Assert.Equal(4, bitmap.Height);
            Assert.Equal(new SKColor(0x30, 0x20, 0x10), bitmap.GetPixel(1, 1));
            // Reading the buffer resets its length to zero, so a second call on the emptied buffer
            // with no ratio yields null.
            buffer.GetBufferAndLength(out _, out var lengthAfter);
            Assert.Equal(0u, lengthAfter);
            Assert.Null(BitmapHelper.CreateBitmapFromBuffer(buffer, width, height, null));
        }

        [Fact]
        public void BitmapKeepsItsSizeWhenTheRatioAlreadyMatchesOrIsUnknown()
        {
            using var bitmap = new SKBitmap(1280, 720);

            Assert.Same(bitmap, BitmapHelper.AdjustAspectRatioWhenNeeded(bitmap, new AspectRatio(16, 9)));
            // A ratio with a zero part counts as unknown, so no resizing happens.
            Assert.Same(bitmap, BitmapHelper.AdjustAspectRatioWhenNeeded(bitmap, new AspectRatio(0, 9)));
        }

        [Fact]
        public void JpegQualityIsCheckedAndChangesTheSize()
        {
            using var bitmap = new SKBitmap(64, 64);
            var random = new Random(1);
            // Seeded random pixels give the same hard-to-compress picture on each run, so the
            // quality setting makes a clear difference in size.
            for (int y = 0; y < 64; y++)
            for (int x = 0; x < 64; x++)
            {
                bitmap.SetPixel(x, y, new SKColor((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256)));
            }

            var low = BitmapHelper.CreateJpegFromBitmap(bitmap, 10);
            var high = BitmapHelper.CreateJpegFromBitmap(bitmap, 95);

            // Every JPEG file starts with the FF D8 start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, low.Take(2).ToArray());
            Assert.True(high.Length > low.Length);
            Assert.Throws<ParameterException>(() => BitmapHelper.CreateJpegFromBitmap(bitmap, 101));
        }
    }
}
