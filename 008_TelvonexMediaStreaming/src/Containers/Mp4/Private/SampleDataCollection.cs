using Telvonex.MediaStreaming.Codecs;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Samples of one track together with the timescale needed to turn their tick offsets into times.
/// </summary>
internal class SampleDataCollection
{
    /// <summary>Initializes a new instance of the <see cref="SampleDataCollection"/> class.</summary>
    /// <param name="samples">Current sample collection.</param>
    /// <param name="endTicksOffset">Ticks for end of assets, or in other words, total number of ticks in stream.</param>
    /// <param name="majorFormat">The major decoder format.</param>
    /// <param name="timescale">Number of ticks per second.</param>
    public SampleDataCollection(IEnumerable<SampleData> samples, uint endTicksOffset, MajorFormat majorFormat, uint timescale)
    {
        Samples = samples;
        EndTicksOffset = endTicksOffset;
        MajorFormat = majorFormat;
        Timescale = timescale;
    }

    /// <summary>Gets the samples.</summary>
    /// <value>The samples.</value>
    public IEnumerable<SampleData> Samples { get; }

    /// <summary>Gets the end samples offset.</summary>
    /// <value>The end samples offset.</value>
    public uint EndTicksOffset { get; }

    /// <summary>
    /// Gets the major format.
    /// </summary>
    /// <value>
    /// The major format.
    /// </value>
    public MajorFormat MajorFormat { get; }

    public uint Timescale { get; }

    /// <summary>Converts the current sample collection to an IEnumerable <see cref="MediaFrame"/>.</summary>
    /// <param name="baseTime">The base time, all date times will be calculated from this base time.</param>
    /// <returns>Returns current instance as <see cref="MediaFrame"/>.</returns>
    public IEnumerable<MediaFrame> ToMediaFrames(DateTime baseTime)
    {
        // Evaluated lazily, so every enumeration builds new MediaFrame objects.
        return Samples.Select(data => ToMediaFrame(data, baseTime));
    }

    /// <summary>Converts the current sample collection to a <see cref="MediaFrame"/>.</summary>
    /// <param name="baseTime">Base time (usually start time for stream).</param>
    /// <param name="sampleData">The sample data.</param>
    /// <returns>
    ///   <see cref="MediaFrame"/> from current data.
    /// </returns>
    private MediaFrame ToMediaFrame(SampleData sampleData, DateTime baseTime)
    {
        return new MediaFrame(
            MajorFormat,
            FrameTypeService.GetFrameType(sampleData.IsSyncPoint),
            false,
            GetStartTime(baseTime, sampleData),
            sampleData.Data);
    }

    private DateTime GetStartTime(DateTime baseTime, SampleData sampleData) => baseTime + GetTimeOffset(sampleData);

    private TimeSpan GetTimeOffset(SampleData sampleData)
    {
        // Converts track ticks to TimeSpan ticks and rounds to the nearest one. For example, tick
        // 3003 at timescale 90000 gives 0.0333667 s, which is 333667 TimeSpan ticks.
        return TimeSpan.FromTicks((long)Math.Round(sampleData.TicksOffset / (double)Timescale * TimeSpan.TicksPerSecond));
    }
}
