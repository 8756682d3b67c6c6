/*
 * Builds the byte layout of EBML elements as an element ID followed by a size field, either around
 * a whole payload or as a header alone.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    internal class EbmlElement
    {
        protected static DataSpan SerializeElement(EbmlElementId elementId, DataSpan data)
        {
            var idData = EbmlTypeSerializer.SerializeElementId(elementId);
            var sizeData = EbmlTypeSerializer.SerializeVariableSizedInteger(data.Length);

            return new DataSpan(new DataSpan[] { idData, sizeData, data });
        }

        protected static DataSpan SerializeFixedSizeElementHeader(EbmlElementId elementId, ulong dataSize)
        {
            var idData = EbmlTypeSerializer.SerializeElementId(elementId);
            // Unlike SerializeElement, the size comes from dataSize rather than a payload, uses
            // the 8-byte variant, and no payload is attached.
            var sizeData = EbmlTypeSerializer.Serialize8ByteVariableSizedUInt64(dataSize);

            return new DataSpan(new DataSpan[] { idData, sizeData });
        }
    }
}
