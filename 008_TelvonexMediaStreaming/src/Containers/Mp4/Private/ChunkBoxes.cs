namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Groups together the <see cref="SampleToChunkBox"/> and <see cref="ChunkLargeOffsetBox"/>.
/// </summary>
internal class ChunkBoxes
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChunkBoxes"/> class.
    /// </summary>
    public ChunkBoxes(SampleToChunkBox sampleToChunkBox, ChunkLargeOffsetBox chunkLargeOffsetBox)
    {
        // Both boxes are stored as given, with no null check.
        this.SampleToChunkBox = sampleToChunkBox;
        ChunkLargeOffsetBox = chunkLargeOffsetBox;
    }

    /// <summary>
    /// Gets an instance of a <see cref="SampleToChunkBox"/>.
    /// </summary>
    public SampleToChunkBox SampleToChunkBox { get; }

    /// <summary>
    /// Gets an instance of a <see cref="ChunkLargeOffsetBox"/>.
    /// </summary>
    public ChunkLargeOffsetBox ChunkLargeOffsetBox { get; }
}
