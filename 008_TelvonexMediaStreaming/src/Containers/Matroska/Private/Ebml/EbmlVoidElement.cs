/*
 * Builds a void element of exactly the requested total size: a header with data size zero measures
 * the header length, the data size is set to the remainder, and zero bytes fill everything after
 * the final header.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    internal class EbmlVoidElement
    {
        public static DataSpan GetSerializedElementData(ulong totalElementSize)
        {
            var zeroSizedHeader = EbmlElementSerializer.SerializeFixedSizeElementHeader(EbmlElementId.EbmlVoid, dataSize: 0);

            var finalHeader = EbmlElementSerializer.SerializeFixedSizeElementHeader(EbmlElementId.EbmlVoid,
                dataSize: totalElementSize - zeroSizedHeader.Length);

            return new DataSpan(new[]
            {
                finalHeader,
                (DataSpan)new byte[totalElementSize - finalHeader.Length]
            });
        }
    }
}
