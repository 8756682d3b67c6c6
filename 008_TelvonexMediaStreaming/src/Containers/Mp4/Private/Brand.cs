/*
 * Four-character brand codes, packed as uints, for a file type box's brand fields.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal enum Brand : uint
{
    // isom
    IsoBaseMediaFileV1 = 0x69736F6D,

    // iso2
    IsoBaseMediaFileV2 = 0x69736F32,

    // iso5
    IsoBaseMediaFileV5 = 0x69736F35
}
