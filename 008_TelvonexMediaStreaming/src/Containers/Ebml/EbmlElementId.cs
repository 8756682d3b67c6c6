/*
 * EBML header element IDs, stored with their length-marker bits as DeserializeElementId reads
 * them.
 */
namespace Telvonex.MediaStreaming.Containers.Ebml
{
    internal enum EbmlElementId : ulong
    {
        Ebml = 0x1A45DFA3,
        DocType = 0x4282,
        DocTypeVersion = 0x4287,
        DocTypeReadVersion = 0x4285,
        EbmlVersion = 0x4286,
        EbmlReadVersion = 0x42F7,
        EbmlMaxIdLength = 0x42F2,
        EbmlMaxSizeLength = 0x42F3,
        EbmlVoid = 0xEC
    }
}
