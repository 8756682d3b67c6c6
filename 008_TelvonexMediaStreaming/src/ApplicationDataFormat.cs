namespace Telvonex.MediaStreaming;

/// <summary>
/// The formats of an application data (metadata) stream.
/// </summary>
public enum ApplicationDataFormat
{
    None,
    Unknown,
    Metadata
}
