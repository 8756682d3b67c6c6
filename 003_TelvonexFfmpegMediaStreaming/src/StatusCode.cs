/*
 * Named integer status codes with fixed values from zero to five, so casts to and from int stay
 * stable.
 */
namespace Telvonex.FfmpegMediaStreaming
{
    enum StatusCode : int
    {
        Ok = 0,
        Unauthorized = 1,
        NoContact = 2,
        NoSupportedVideoFormat = 3,
        NoVideoStreamFound = 4,
        NotSupportedTransportProtocol = 5
    }
}
