/*
 * Provides an extension method that maps each named VideoEncoding value to a display name, which
 * VideoInformation.ToString uses.
 */
namespace Telvonex.MediaStreaming;

/// <summary>
/// Helper class that converts from an enum number to a text string.
/// </summary>
public static class VideoEncodingConverter
{
    public static string ToText(this VideoEncoding videoEncoding)
    {
        switch (videoEncoding)
        {
            case VideoEncoding.None:
                return "None";
            case VideoEncoding.Unknown:
                return "Unknown";
            case VideoEncoding.Mjpeg:
                return "M-JPEG";
            case VideoEncoding.Mpeg4:
                return "MPEG-4";
            case VideoEncoding.H264:
                return "H.264";
            case VideoEncoding.H265:
                return "H.265";
            case VideoEncoding.Av1:
                return "AV1";
            // Any value outside the seven named cases, such as an arbitrary number cast to
            // VideoEncoding, throws ArgumentException, so a new enum member needs its own case
            // here.
            default:
                throw new ArgumentException("Unknown video encoding: " + videoEncoding, nameof(videoEncoding));
        }
    }
}
