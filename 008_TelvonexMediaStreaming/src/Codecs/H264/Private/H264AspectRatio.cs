/*
 * Values of the H.264 aspect_ratio_idc field, which GetPixelAspectRatio maps to pixel ratios; 255
 * selects an explicitly coded ratio.
 */
namespace Telvonex.MediaStreaming.Codecs.H264.Private
{
    internal enum H264AspectRatio
    {
        Unspecified = 0,
        Ratio1X1 = 1,
        Ratio12X11 = 2,
        Ratio10X11 = 3,
        Ratio16X11 = 4,
        Ratio40X33 = 5,
        Ratio24X11 = 6,
        Ratio20X11 = 7,
        Ratio32X11 = 8,
        Ratio80X33 = 9,
        Ratio18X11 = 10,
        Ratio15X11 = 11,
        Ratio64X33 = 12,
        Ratio160X99 = 13,
        RatioExtendedSar = 255,
    }
}
