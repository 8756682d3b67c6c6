/*
 * Video codec choices for a recording: H.264 or H.265.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    public enum SwiftEncoding
    {
        H264,
        H265
    }
}
