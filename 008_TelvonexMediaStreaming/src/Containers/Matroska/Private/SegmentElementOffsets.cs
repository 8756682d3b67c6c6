/*
 * Immutable holder for three offsets. The segment information offset is always set, while the
 * reserved space and tracks offsets may be null, and none of them is computed or checked here.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska.Private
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
