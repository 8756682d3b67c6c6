/*
 * Produces only the Segment element header. The overload without a size marks it as unknown-sized,
 * while the other writes a fixed contentSize, and the segment's children must be written after the
 * header.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    using Ebml;

    internal class SegmentElement : MasterElement
    {
        public static DataSpan GetSerializeElementHeader()
        {
            return SerializeUnknownSizedElementHeader((EbmlElementId)MatroskaElementId.Segment);
        }

        public static DataSpan GetSerializeElementHeader(ulong contentSize)
        {
            return SerializeFixedSizeElementHeader((EbmlElementId)MatroskaElementId.Segment, contentSize);
        }
    }
}
