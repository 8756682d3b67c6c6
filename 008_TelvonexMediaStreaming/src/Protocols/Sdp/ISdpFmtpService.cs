/*
 * Builds SDP fmtp attribute values for H.264, MPEG-4 video, H.265 and AAC from stream information
 * and a payload id.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp;

public interface ISdpFmtpService
{
    /// <summary>
    /// Only the H.264 variant also takes a packetization mode.
    /// </summary>
    string GetH264FmtpAttributeValue(uint payloadId, uint packetizationMode, VideoInformation videoInformation);

    string GetMpeg4FmtpAttributeValue(uint payloadId, VideoInformation videoInformation);

    string GetH265FmtpAttributeValue(uint payloadId, VideoInformation videoInformation);

    string GetAacFmtpAttributeValue(uint payload, AudioInformation audioInformation);
}
