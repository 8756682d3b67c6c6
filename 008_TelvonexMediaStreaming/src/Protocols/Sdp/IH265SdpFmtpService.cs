/*
 * Contract for building an H.265 SDP fmtp value and parsing one back into configuration data.
 */
using Telvonex.MediaStreaming.Codecs.H265;

namespace Telvonex.MediaStreaming.Protocols.Sdp
{
    internal interface IH265SdpFmtpService
    {
        string GetH265FmtpAttributeValue(uint payloadId, VideoInformation videoInformation);

        H265ConfigurationData ParseH265ConfigurationData(string formatParameters);
    }
}
