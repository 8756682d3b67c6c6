/*
 * Descriptor tags are stored as bytes, so a tag byte read from the stream casts straight to a
 * member; bytes above 0x06 become unnamed values.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    enum ElementaryStreamDescriptorTag : byte
    {
        Forbidden = 0x00,
        ObjectDescrTag = 0x01,
        InitialObjectDescrTag = 0x02,
        EsDescrTag = 0x03,
        DecoderConfigDescrTag = 0x04,
        DecSpecificInfoTag = 0x05,
        SlConfigDescrTag = 0x06,
    }
}
