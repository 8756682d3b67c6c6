/*
 * Contract for writing an AAC fmtp attribute value for SDP and parsing one back into AAC
 * configuration data.
 */
using Telvonex.MediaStreaming.Codecs.Aac;

namespace Telvonex.MediaStreaming.Protocols.Sdp
{
    internal interface IAacSdpFmtpService
    {
        string GetAacFmtpAttributeValue(uint payloadId, AudioInformation audioInformation);
        AacConfigurationData ParseAacConfigurationData(string formatParameters);
    }
}
