/*
 * Lists the codes of the 4-bit pixel aspect ratio field that Mpeg4ConfigHeader reads from a video
 * object layer.
 */
namespace Telvonex.MediaStreaming
{
    internal enum Mpeg4AspectRatio
    {
        MP4_ASPECT_RATIO_FORBIDDEN = 0,
        MP4_ASPECT_RATIO_1_1 = 1,
        MP4_ASPECT_RATIO_12_11 = 2,
        MP4_ASPECT_RATIO_10_11 = 3,
        MP4_ASPECT_RATIO_16_11 = 4,
        MP4_ASPECT_RATIO_40_33 = 5,
        MP4_ASPECT_RATIO_EXTPAR = 0xF
    }
}
