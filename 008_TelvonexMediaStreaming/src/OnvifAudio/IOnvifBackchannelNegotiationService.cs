/*
 * Derives the backchannel negotiation from an RTSP client session.
 */
using Telvonex.MediaStreaming.RtspClient;

namespace Telvonex.MediaStreaming.OnvifAudio;

internal interface IOnvifBackchannelNegotiationService
{
    BackchannelNegotiation GetBackchannelNegotiation(RtspClientSession session);
}
