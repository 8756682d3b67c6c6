namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// One sample: its bytes after prefix conversion, its presentation time in track ticks and whether
/// it is a sync point.
/// </summary>
internal class SampleData
{
    /// <summary>Initializes a new instance of the <see cref="SampleData"/> class.</summary>
    /// <param name="isSyncPoint">if set to <c>true</c>, sample is a sync point.</param>
    /// <param name="ticksOffset">The ticks offset of the sample.</param>
    /// <param name="data">The data.</param>
    public SampleData(bool isSyncPoint, long ticksOffset, DataSpan data)
    {
        IsSyncPoint = isSyncPoint;
        TicksOffset = ticksOffset;
        Data = data;
    }

    /// <summary>Gets the ticks offset.</summary>
    public long TicksOffset { get; }

    /// <summary>Gets a value indicating whether this sample is a sync point.</summary>
    public bool IsSyncPoint { get; }

    /// <summary>Gets the data.</summary>
    public DataSpan Data { get; }
}
