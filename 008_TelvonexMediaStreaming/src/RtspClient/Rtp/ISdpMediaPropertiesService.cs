/*
 * Derives media properties from one SDP media description.
 */
using Telvonex.MediaStreaming.Protocols.Sdp;

namespace Telvonex.MediaStreaming.RtspClient.Rtp;

internal interface ISdpMediaPropertiesService
{
    SdpMediaProperties GetSdpProperties(SdpMediaDescription mediaDescription);
}
