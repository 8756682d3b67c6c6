namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Four ASCII characters packed big-endian, as written in the hdlr box.
/// </summary>
internal enum HandlerType
{
    None = 0,
    Sound = 0x736F756E, // soun in hex
    Video = 0x76696465 // vide in hex
}
