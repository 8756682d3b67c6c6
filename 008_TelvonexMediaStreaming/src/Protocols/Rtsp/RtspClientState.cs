namespace Telvonex.MediaStreaming.Protocols.Rtsp;

/// <summary>
/// An enumeration of RTSP/RTP session states
/// </summary>
public enum RtspClientState
{
    /// <summary>
    /// Session states as seen by the client, moving from Init to Ready after SETUP and to Playing
    /// after PLAY.
    /// </summary>
    Init,
    Ready,
    Playing,
    Recording,
    Initiated = Init
}
