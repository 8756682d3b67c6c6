namespace Telvonex.MediaStreaming.Codecs.H265;

/// <summary>
/// Available H.265 Pixel Aspect Ratio enum value.
/// Section "E.1.1 VUI parameters syntax"
/// </summary>
internal enum H265AspectRatio
{
    Unspecified = 0,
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
    /// Values 14 to 16 go beyond H264AspectRatio; implicit values depend on this order.
    /// </summary>
    Ratio4X3,
    Ratio3X2,
    Ratio2X1,
    RatioExtendedSar = 255
}
