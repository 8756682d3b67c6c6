/*
 * Pairs a decoded element id with the number of bytes it occupied; BaseElementContent adds that
 * count into the header size.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    internal class EbmlElementIdDeserializationResult
    {
        public EbmlElementIdDeserializationResult(EbmlElementId id, uint bytesRead)
        {
            Id = id;
            BytesRead = bytesRead;
        }

        public EbmlElementId Id { get; }
        public uint BytesRead { get; }
    }
}
