namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Stores and handles how chunk offsets in <see cref="ChunkOffsetBox"/> and chunk content in <see cref="SampleToChunkBox"/> are associated.
    /// </summary>
    internal class ChunkBoxes
    {
        /// <summary>
        /// Pairs a sample-to-chunk table with the 64-bit offset table; a 32-bit table has to be
        /// widened before it can be stored here.
        /// </summary>
        public ChunkBoxes(SampleToChunkBox sampleToChunkBox, ChunkLargeOffsetBox chunkLargeOffsetBox)
        {
            SampleToChunkBox = sampleToChunkBox;
            ChunkLargeOffsetBox = chunkLargeOffsetBox;
        }

        public SampleToChunkBox SampleToChunkBox { get; }

        public ChunkLargeOffsetBox ChunkLargeOffsetBox { get; }
    }
}
