/*
 * Pairs a decoded element ID with the number of bytes the ID took.
 */
namespace Telvonex.MediaStreaming.Containers.Ebml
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
