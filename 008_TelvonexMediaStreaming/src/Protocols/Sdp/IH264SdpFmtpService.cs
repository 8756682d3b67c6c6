/*
 * Contract for building an H.264 SDP fmtp value from payload id, packetization mode and video
 * information, and for parsing configuration data back.
 */
using Telvonex.MediaStreaming.Codecs.H264;

namespace Telvonex.MediaStreaming.Protocols.Sdp
{
    internal interface IH264SdpFmtpService
    {
        string GetH264FmtpAttributeValue(uint payloadId, uint packetizationMode, VideoInformation videoInformation);

        H264ConfigurationData ParseH264ConfigurationData(string formatParameters);
    }
}
