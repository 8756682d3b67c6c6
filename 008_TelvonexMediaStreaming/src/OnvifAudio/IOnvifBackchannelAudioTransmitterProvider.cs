namespace Telvonex.MediaStreaming.OnvifAudio;

public interface IOnvifBackchannelAudioTransmitterProvider
{
    /// <summary>
    /// Creates a backchannel audio transmitter
    /// </summary>
    IOnvifBackchannelAudioTransmitter Create(OnvifBackchannelConnectionBehavior connectionBehavior);
}
