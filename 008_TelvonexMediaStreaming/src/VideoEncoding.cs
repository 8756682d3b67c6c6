namespace Telvonex.MediaStreaming;

public enum VideoEncoding
{
    /// <summary>
    /// None (0) and Unknown (1) are distinct values.
    /// </summary>
    None = 0,
    Unknown,
    Mjpeg,
    Mpeg4,
    H264,
    H265,
    Av1,

    // Names other callers use for the same encodings.
    Jpeg = Mjpeg,
    AlcMjpeg = Mjpeg,
    Mpeg4Part2 = Mpeg4,
    AvcC = H264,
    Avc1 = H264,
    Hevc = H265,
    HvcC = H265,
    Hvc1 = H265,
    Hev1 = H265
}
