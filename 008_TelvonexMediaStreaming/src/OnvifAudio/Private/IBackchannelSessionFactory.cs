/*
 * Creates backchannel sessions with the ONVIF backchannel Require header switched on or off.
 */
namespace Telvonex.MediaStreaming.OnvifAudio.Private;

internal interface IBackchannelSessionFactory
{
    IBackchannelSession CreateBackchannelSession(bool enableOnvifBackchannelRequireHeader, CancellationToken ct);
}
