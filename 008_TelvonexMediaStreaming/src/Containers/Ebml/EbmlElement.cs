/*
 * Base for EBML elements with two header builders: SerializeElement prefixes data with its ID and
 * a shortest-width size, while SerializeFixedSizeElementHeader writes the ID and an always 8-byte
 * size with no data, so its length depends only on the ID.
 */
namespace Telvonex.MediaStreaming.Containers.Ebml
{
    internal class EbmlElement
    {
        protected static DataSpan SerializeElement(EbmlElementId elementId, DataSpan data)
        {
            DataSpan idBytes = EbmlTypeSerializer.SerializeElementId(elementId);
            DataSpan dataSizeBytes = EbmlTypeSerializer.SerializeVariableSizedInteger(data.Length);
            return new DataSpan(new DataSpan[] { idBytes, dataSizeBytes, data });
        }

        protected static DataSpan SerializeFixedSizeElementHeader(EbmlElementId elementId, ulong dataSize)
        {
            DataSpan idBytes = EbmlTypeSerializer.SerializeElementId(elementId);
            DataSpan dataSizeHeader = EbmlTypeSerializer.Serialize8ByteVariableSizedUInt64(dataSize);
            return new DataSpan(new DataSpan[] { idBytes, dataSizeHeader });
        }
    }
}
