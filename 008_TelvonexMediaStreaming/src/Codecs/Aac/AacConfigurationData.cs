/*
 * Holds the bitrate of an AAC stream's configuration; it is set once at construction.
 */
namespace Telvonex.MediaStreaming.Codecs.Aac;

internal class AacConfigurationData(uint bitrate)
{
    public uint Bitrate { get; } = bitrate;
}
