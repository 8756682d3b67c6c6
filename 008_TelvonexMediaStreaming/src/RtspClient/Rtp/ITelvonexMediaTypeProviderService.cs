/*
 * Picks a media type provider for an RTP payload encoding from its SDP properties and session
 * configuration, possibly returning null; the video stream's SDP properties are an optional extra
 * input.
 */
using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

namespace Telvonex.MediaStreaming.RtspClient.Rtp;

internal interface ITelvonexMediaTypeProviderService
{
    ITelvonexMediaTypeProvider? GetTelvonexMediaTypeProvider(
        RtpPayloadEncoding rtpPayloadEncoding,
        SdpMediaProperties sdpMediaProperties,
        RtpSessionConfiguration rtpSessionConfiguration,
        SdpMediaProperties? videoSdpMediaProperties
    );
}
