/*
 * Produces only the Segment header. The parameterless overload marks the size as unknown, while
 * the other writes a fixed-size header from contentSize; the segment's children are serialized by
 * other types.
 */
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class SegmentElement
    {
        public static DataSpan GetSerializeElementHeader()
        {
            return EbmlElementSerializer.SerializeUnknownSizedElementHeader(EbmlElementId.Segment);
        }

        public static DataSpan GetSerializeElementHeader(ulong contentSize)
        {
            return EbmlElementSerializer.SerializeFixedSizeElementHeader(EbmlElementId.Segment, contentSize);
        }
    }
}
