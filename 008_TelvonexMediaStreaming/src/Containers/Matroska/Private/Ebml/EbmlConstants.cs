/*
 * Holds an EBML element identifier value that carries the name invalid.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

internal static class EbmlConstants
{
    public const ulong InvalidEbmlIdentifier = 10;
}
