namespace Telvonex.MediaStreaming.Containers.Mp4;

/// <summary>
/// Contains composition time sample offset data for a block of samples.
/// </summary>
internal class CompositionOffsetEntry
{
    public CompositionOffsetEntry(uint sampleCount, long sampleOffset)
    {
        this.SampleCount = sampleCount;
        this.SampleOffset = sampleOffset;
    }

    /// <summary>
    /// Gets and sets the number of samples in this block having the same sample time offset.
    /// </summary>
    public uint SampleCount { get; set; }

    /// <summary>
    /// Gets the offset to the original recorded sample time.
    /// </summary>
    public long SampleOffset { get; }

    /// <summary>
    /// Each entry is 8 bytes on the wire: a 32-bit sample count followed by a 32-bit offset.
    /// </summary>
    public static readonly int Size = 8;
}
