namespace Telvonex.MediaStreaming;

/// <summary>
/// The audio encodings a stream can carry.
/// </summary>
public enum AudioEncoding
{
    None,
    Unknown,
    G711,
    G726,
    Aac,
    TelvonexMulaw128
}
