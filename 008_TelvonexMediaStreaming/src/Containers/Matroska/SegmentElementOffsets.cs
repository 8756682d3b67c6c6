/*
 * Immutable holder for three offsets within a segment; the reserved-space and tracks offsets may
 * be null, while the segment-info offset is required.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal class SegmentElementOffsets
    {
        public SegmentElementOffsets(uint? reservedSpaceOffset, uint segmentInfoOffset, uint? tracksOffset)
        {
            ReservedSpaceOffset = reservedSpaceOffset;
            SegmentInfoOffset = segmentInfoOffset;
            TracksOffset = tracksOffset;
        }

        public uint? ReservedSpaceOffset { get; }

        public uint SegmentInfoOffset { get; }

        public uint? TracksOffset { get; }
    }
}
