/*
 * Byte tags that open MPEG-4 descriptors inside an elementary stream descriptor; zero is
 * forbidden.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal enum ElementaryStreamDescriptorTag : byte
{
    Forbidden = 0x00,
    ObjectDescrTag = 0x01,
    InitialObjectDescrTag = 0x02,
    EsDescrTag = 0x03,
    DecoderConfigDescrTag = 0x04,
    DecSpecificInfoTag = 0x05,
    SlConfigDescrTag = 0x06
}
