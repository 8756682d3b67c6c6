/*
 * Contract for building an MPEG-4 Part 2 SDP fmtp value and parsing one back into configuration
 * data.
 */
using Telvonex.MediaStreaming.Codecs.Mpeg4;

namespace Telvonex.MediaStreaming.Protocols.Sdp
{
    internal interface IMpeg4Part2SdpFmtpService
    {
        string GetMpeg4FmtpAttributeValue(uint payloadId, VideoInformation videoInformation);

        Mpeg4ConfigurationData ParseMpeg4ConfigurationData(string formatParameters);
    }
}
