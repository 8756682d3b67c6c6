namespace Telvonex.MediaStreaming.Codecs.Mpeg4;

/// <summary>
/// Section "13.10.3.2ap Pixel aspect ratio (par)"
/// </summary>
internal enum Mpeg4AspectRatio
{
    /// <summary>
    /// Value 0 is forbidden; 15 marks an extended pixel aspect ratio.
    /// </summary>
    MP4_ASPECT_RATIO_FORBIDDEN = 0,
    MP4_ASPECT_RATIO_1_1 = 1,
    MP4_ASPECT_RATIO_12_11 = 2,
    MP4_ASPECT_RATIO_10_11 = 3,
    MP4_ASPECT_RATIO_16_11 = 4,
    MP4_ASPECT_RATIO_40_33 = 5,
    MP4_ASPECT_RATIO_EXTPAR = 15
}
