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
    Av1
}
