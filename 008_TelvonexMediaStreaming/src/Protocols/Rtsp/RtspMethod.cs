namespace Telvonex.MediaStreaming.Protocols.Rtsp;

/// <summary>
/// An enumeration of RTSP methods
/// </summary>
public enum RtspMethod
{
    /// <summary>
    /// Request methods sent by the RTSP client.
    /// </summary>
    Options,
    Describe,
    Setup,
    GetParameter,
    Play,
    Pause,
    Teardown,
    SetParameter
}
