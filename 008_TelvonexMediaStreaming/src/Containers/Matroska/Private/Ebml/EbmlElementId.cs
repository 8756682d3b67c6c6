namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

/// <summary>
/// Values are the EBML element IDs with their length-marker bits kept, so the four-byte Ebml header
/// ID and the one-byte EbmlVoid share one ulong type.
/// </summary>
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
