/*
 * Immutable image description: resolution, bits per pixel and pixel aspect ratio. The H.264
 * service always reports 24 bits, while the MPEG-4 service may report 0.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.IsoIec14496
{
    internal class ImageProperties
    {
        public ImageProperties(Resolution resolution, int bitCount, AspectRatio pixelAspectRatio)
        {
            Resolution = resolution;
            BitCount = bitCount;
            PixelAspectRatio = pixelAspectRatio;
        }

        public Resolution Resolution { get; }

        public int BitCount { get; }

        public AspectRatio PixelAspectRatio { get; }
    }
}
