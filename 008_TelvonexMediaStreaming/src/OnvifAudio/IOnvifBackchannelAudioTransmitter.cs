namespace Telvonex.MediaStreaming.OnvifAudio;

/// <summary>
/// Sends audio frames to a camera over its ONVIF back-channel (RTP in the RTSP connection).
/// </summary>
public interface IOnvifBackchannelAudioTransmitter : IWriteFilter<MediaFrame>
{
}
