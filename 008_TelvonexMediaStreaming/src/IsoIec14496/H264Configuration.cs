/*
 * Immutable result of parsing an H.264 sequence parameter set: image properties, profile, level
 * and the total crop in pixels. CroppingX sums left and right, and CroppingY sums top and bottom.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.IsoIec14496
{
    internal class H264Configuration
    {
        public H264Configuration(ImageProperties imageProperties, H264ProfileIdc profileIdc, byte levelIdc, ulong croppingX, ulong croppingY)
        {
            ImageProperties = imageProperties;
            ProfileIdc = profileIdc;
            LevelIdc = levelIdc;
            CroppingX = croppingX;
            CroppingY = croppingY;
        }

        public ImageProperties ImageProperties { get; }

        public H264ProfileIdc ProfileIdc { get; }

        public byte LevelIdc { get; }

        public ulong CroppingX { get; }

        public ulong CroppingY { get; }
    }
}
