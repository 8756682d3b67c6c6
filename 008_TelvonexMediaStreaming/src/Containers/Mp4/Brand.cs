/*
 * File brand codes, each held as a 32-bit unsigned value.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal enum Brand : uint
    {
        IsoBaseMediaFileV1 = 0x69736f6d, // 'isom'
        IsoBaseMediaFileV2 = 0x69736f32, // 'iso2'
        IsoBaseMediaFileV5 = 0x69736f35, // 'iso5'
    }
}
