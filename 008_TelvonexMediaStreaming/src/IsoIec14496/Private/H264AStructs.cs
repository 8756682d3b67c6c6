/*
 * Two enums name the numeric aspect-ratio codes used in H.264 and MPEG-4 video headers, and each
 * member's value is the code itself.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.MediaStreaming.IsoIec14496.Private
{
    internal enum H264AspectRatio
    {
        Unspecified = 0,
        /// <summary>
        /// Members after Unspecified count up by one, so Ratio1X1 is 1 and Ratio160X99 is 13.
        /// </summary>
        Ratio1X1,
        Ratio12X11,
        Ratio10X11,
        Ratio16X11,
        Ratio40X33,
        Ratio24X11,
        Ratio20X11,
        Ratio32X11,
        Ratio80X33,
        Ratio18X11,
        Ratio15X11,
        Ratio64X33,
        Ratio160X99,
        /// <summary>
        /// The value 255 is set explicitly, apart from the sequence above.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        RatioExtendedSar = 255
    }
    internal enum Mpeg4AspectRatio
    {
        MP4_ASPECT_RATIO_FORBIDDEN = 0,
        MP4_ASPECT_RATIO_1_1 = 1,
        MP4_ASPECT_RATIO_12_11 = 2,
        MP4_ASPECT_RATIO_10_11 = 3,
        MP4_ASPECT_RATIO_16_11 = 4,
        MP4_ASPECT_RATIO_40_33 = 5,
        MP4_ASPECT_RATIO_EXTPAR = 15
    }
}
