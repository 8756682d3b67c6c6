/*
 * Video subtype choices numbered from zero in declaration order, unlike the FourCC values.
 */
namespace Telvonex.MediaStreaming;

public enum DirectShowMediaSubtype
{
    H264 = 0,
    Avc1,
    Hevc,
    Hvc1,
    Mjpg,
    Dx50,
    Av1
}
