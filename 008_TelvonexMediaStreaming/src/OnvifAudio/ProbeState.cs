namespace Telvonex.MediaStreaming.OnvifAudio;

/// <summary>
/// The probe state.
/// </summary>
public enum ProbeState
{
    /// <summary>
    /// When the probe process failed, either because of an error or because it was aborted.
    /// </summary>
    Failed,

    /// <summary>
    /// When the probe process succeeded.
    /// </summary>
    Succeeded
}
