namespace Telvonex.MediaStreaming.Codecs.H264;

/// <summary>
/// Available H.264 Pixel Aspect Ratio enum value.
/// Section "E.1.1 VUI parameters syntax"
/// </summary>
internal enum H264AspectRatio
{
    /// <summary>
    /// Implicit values 0 to 13 are indicator codes; 255 marks an extended ratio.
    /// </summary>
    Unspecified,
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
    RatioExtendedSar = 255
}
