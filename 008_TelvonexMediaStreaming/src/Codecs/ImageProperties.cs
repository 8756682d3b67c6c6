/*
 * Holds the resolution, bit count and picture aspect ratio of an image header, and the constructor
 * is the only code that sets them.
 */
namespace Telvonex.MediaStreaming.Codecs
{
    internal class ImageProperties
    {
        public ImageProperties(Resolution resolution, int bitCount, AspectRatio pictureAspectRatio)
        {
            Resolution = resolution;
            BitCount = bitCount;
            PictureAspectRatio = pictureAspectRatio;
        }

        public Resolution Resolution { get; private set; }
        public int BitCount { get; private set; }
        public AspectRatio PictureAspectRatio { get; private set; }
    }
}
