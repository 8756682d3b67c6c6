/*
 * Video FourCC codes as 32-bit values; None is zero and MJpeg aliases Mjpg.
 */
namespace Telvonex.MediaStreaming;

public enum FourCC
{
    None = 0,
    H264 = 0x34363248,
    Avc1 = 0x31435641,
    Hevc = 0x43564548,
    Hvc1 = 0x31435648,
    Mjpg = 0x47504A4D,
    MJpeg = Mjpg,
    Dx50 = 0x30355844,
    AV01 = 0x31305641
}
