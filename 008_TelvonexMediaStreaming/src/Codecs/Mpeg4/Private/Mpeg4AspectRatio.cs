/*
 * Named MPEG-4 aspect ratio codes: forbidden 0, fixed ratios 1 to 5, and the extended code 15.
 */
namespace Telvonex.MediaStreaming.Codecs.Mpeg4.Private
{
    internal enum Mpeg4AspectRatio
    {
        MP4_ASPECT_RATIO_FORBIDDEN = 0,
        MP4_ASPECT_RATIO_1_1 = 1,
        MP4_ASPECT_RATIO_12_11 = 2,
        MP4_ASPECT_RATIO_10_11 = 3,
        MP4_ASPECT_RATIO_16_11 = 4,
        MP4_ASPECT_RATIO_40_33 = 5,
        MP4_ASPECT_RATIO_EXTPAR = 15,
    }
}
