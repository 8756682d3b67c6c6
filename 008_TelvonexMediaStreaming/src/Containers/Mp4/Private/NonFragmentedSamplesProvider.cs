using System.Collections.ObjectModel;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Converts sample table data to a sample result.
/// Spec: http://standards.iso.org/ittf/PubliclyAvailableStandards/c068960_ISO_IEC_14496-12_2015.zip -> 8.6 Sample Table Box.
/// </summary>
internal class NonFragmentedSamplesProvider
{
    private readonly Func<DataSpan, DataSpan> accessUnitPrefixConverter;
    private readonly IEnumerable<ulong> chunkOffsets;
    private readonly uint mediaDataPosition;
    private readonly DataSpan mediaDataSpan;
    private readonly IReadOnlyList<CompositionOffsetEntry> compositionOffsetEntries;
    private readonly int sampleCount;
    private readonly SampleSizeBox sampleSizeBox;
    private readonly IReadOnlyList<SampleToChunkEntry> sampleToChunkEntries;
    private readonly SyncSampleBox syncSampleBox;
    private readonly TimeToSampleBox timeToSampleBox;

    /// <summary>Initializes a new instance of the <see cref="NonFragmentedSamplesProvider"/> class.</summary>
    /// <param name="sampleTableBox">The sample table BOX.</param>
    /// <param name="mediaDataBoxInfo">The media data box information.</param>
    /// <param name="accessUnitPrefixConverter">The sample data converter.</param>
    public NonFragmentedSamplesProvider(
        SampleTableBox sampleTableBox,
        MediaDataBoxInfo mediaDataBoxInfo,
        Func<DataSpan, DataSpan> accessUnitPrefixConverter)
    {
        this.accessUnitPrefixConverter = accessUnitPrefixConverter;
        mediaDataPosition = mediaDataBoxInfo.Position;
        mediaDataSpan = mediaDataBoxInfo.MediaDataSpan;

        sampleSizeBox = sampleTableBox.SampleSizeBox;
        sampleCount = (int)sampleTableBox.SampleSizeBox.SampleCount;
        syncSampleBox = sampleTableBox.SyncSampleBox;
        timeToSampleBox = sampleTableBox.TimeToSampleBox;
        chunkOffsets = sampleTableBox.ChunkOffsetBox.ChunkOffsetValues;
        sampleToChunkEntries = sampleTableBox.SampleToChunkBox.SampleToChunkEntries;
        compositionOffsetEntries = sampleTableBox.CompositionTimeToSampleBox?.CompositionOffsetEntries;
    }

    /// <summary>
    /// Gets all samples from sample table.
    /// At least stss might not exist which makes all samples sync points
    ///</summary>
    /// <param name="ticksOffset">The ticks offset for the last sample.</param>
    /// <returns>Ordered sample data.</returns>
    public IReadOnlyList<SampleData> GetSamples(out uint ticksOffset)
    {
        // Returns one delta per sample; the count is checked against the sample size table before
        // any sample is built.
        var sampleTickDeltas = GetSampleTickDurations();
        ThrowIfInvalidSampleDeltaCount(sampleTickDeltas);

        // Null when the track has no composition offset table; the decode time is then used on its
        // own.
        var compositionTickOffsets = GetSampleCompositionTickOffsets();
        var result = new List<SampleData>(sampleCount);

        ticksOffset = 0;
        uint alreadyProcessedSamples = 0;

        foreach (var chunk in GetChunks())
        {
            // Widened to ulong so a large chunk sample count cannot overflow the check.
            if ((ulong)alreadyProcessedSamples + chunk.NumberOfSamples > (ulong)sampleCount)
            {
                throw new GeneralMediaException($"Chunk samples exceed the sample count: {sampleCount}");
            }

            // Chunk offsets are absolute file positions, so the media data position is taken away.
            // For example, offset 1000 with media data at 900 gives 100.
            ulong mediaDataOffset = chunk.Offset - mediaDataPosition;
            uint endSampleIndex = alreadyProcessedSamples + chunk.NumberOfSamples;

            for (uint sampleIndex = alreadyProcessedSamples;
                 sampleIndex < endSampleIndex;
                 sampleIndex++)
            {
                uint sampleSize = GetSampleSize(sampleIndex);
                // Uses the running decode time before this sample's delta is added, so the first
                // sample starts at tick 0.
                long ticksOffsetForCurrentSample = GetSampleTicksOffset(ticksOffset, compositionTickOffsets, sampleIndex);
                result.Add(GetSampleData(sampleIndex, mediaDataOffset, sampleSize, ticksOffsetForCurrentSample));

                // ticksOffset is a uint and adds up deltas, so on return it holds the end time of
                // the last sample.
                ticksOffset += sampleTickDeltas[(int)sampleIndex];
                mediaDataOffset += sampleSize;
            }

            alreadyProcessedSamples = endSampleIndex;
        }

        return result;
    }

    private static long GetSampleTicksOffset(uint ticksOffset, IReadOnlyList<long> sampleCompositionTickOffsets, uint i)
    {
        if (sampleCompositionTickOffsets == null)
        {
            return ticksOffset;
        }

        if (i >= sampleCompositionTickOffsets.Count)
        {
            throw new GeneralMediaException($"Missing composition offset for sample {i}");
        }

        // A signed composition offset can push the presentation time before the decode time. For
        // example, decode tick 3000 with offset -1000 gives 2000.
        return ticksOffset + sampleCompositionTickOffsets[(int)i];
    }

    /// <summary>
    /// Gets all chunks in current sample table.
    /// Chunk is a group of samples.
    /// Spec: http://standards.iso.org/ittf/PubliclyAvailableStandards/c068960_ISO_IEC_14496-12_2015.zip -> 8.7.4 Sample to Chunk Box
    /// </summary>
    private IEnumerable<Chunk> GetChunks()
    {
        var chunkIndex = 0;
        foreach (ulong offset in chunkOffsets)
        {
            // Entries are taken in file order and FirstChunk is 1-based. The last entry starting
            // at or before this chunk applies. With entries starting at chunks 1 and 3, chunk 2
            // takes the first entry.
            SampleToChunkEntry sampleToChunkEntry = sampleToChunkEntries.LastOrDefault(entry => (uint)entry.FirstChunk <= chunkIndex + 1);
            if (sampleToChunkEntry == null)
            {
                throw new GeneralMediaException($"Could not get a valid SampleToChunkEntry for chunk {chunkIndex}");
            }

            var result = new Chunk(sampleToChunkEntry.SamplesPerChunk, offset);

            yield return result;
            chunkIndex++;
        }
    }

    /// <summary>Determines whether current sample is a sync point.</summary>
    /// <remarks>
    /// If <see cref="syncSampleBox"/> is null, then all samples are sync points.
    /// </remarks>
    /// <param name="sampleIndex">The sample index.</param>
    /// <returns><c>true</c> if current sample is a sync point, otherwise <c>false</c>.</returns>
    private bool IsSyncPoint(uint sampleIndex)
    {
        if (syncSampleBox == null)
        {
            return true;
        }

        // Sync sample numbers are 1-based, while sampleIndex is 0-based.
        return syncSampleBox.SyncSampleNumbers.Contains(sampleIndex + 1);
    }

    /// <summary>Gets the sample data including its sync status and time offset.</summary>
    /// <param name="ticksOffset">The ticks offset.</param>
    /// <param name="mediaDataOffset">Offset of the sample within the media data.</param>
    /// <param name="sampleIndex">Index of the sample.</param>
    /// <param name="sampleSize">Number of bytes of the sample.</param>
    /// <returns>Sample data with sync status and time offset.</returns>
    private SampleData GetSampleData(uint sampleIndex, ulong mediaDataOffset, uint sampleSize, long ticksOffset)
    {
        ulong mediaDataLength = (ulong)mediaDataSpan.Length;
        // Written so the subtraction cannot wrap: the offset is checked first, then the size
        // against the bytes that remain.
        if (mediaDataOffset > mediaDataLength || sampleSize > mediaDataLength - mediaDataOffset)
        {
            throw new GeneralMediaException($"Sample {sampleIndex} lies outside the media data.");
        }

        // The casts are fine here because the check above keeps offset plus size within the span
        // length.
        DataSpan sampleContent = mediaDataSpan.Slice((uint)mediaDataOffset, sampleSize);
        // The converter rewrites the sample's access unit prefixes before the data is kept.
        DataSpan nonHeaderSampleContent = accessUnitPrefixConverter.Invoke(sampleContent);
        return new SampleData(IsSyncPoint(sampleIndex), ticksOffset, nonHeaderSampleContent);
    }

    /// <summary>Gets the sample size at specified index.</summary>
    /// <param name="sampleIndex">Index of the sample.</param>
    /// <returns>Number of bytes of the sample.</returns>
    private uint GetSampleSize(uint sampleIndex)
    {
        // A nonzero default size means every sample has this size, and the per-sample size list is
        // not read.
        if (sampleSizeBox.DefaultSampleSize != 0)
        {
            return sampleSizeBox.DefaultSampleSize;
        }

        if (sampleIndex >= sampleSizeBox.EntrySizes.Count)
        {
            throw new GeneralMediaException($"Missing sample size for sample {sampleIndex}");
        }

        return sampleSizeBox.EntrySizes[(int)sampleIndex];
    }

    private void ThrowIfInvalidSampleDeltaCount(IReadOnlyList<uint> sampleDeltas)
    {
        if (sampleDeltas.Count != sampleCount)
        {
            throw new GeneralMediaException($"Invalid number of time deltas: {sampleDeltas.Count}. Expected: {sampleCount}");
        }
    }

    /// <summary>Creates a list with the time delta of each sample.</summary>
    /// <returns>List with the time delta of each sample.</returns>
    private ReadOnlyCollection<uint> GetSampleTickDurations()
    {
        var durations = new List<uint>();

        foreach (TimeToSampleEntry entry in timeToSampleBox.TimeToSampleEntries)
        {
            // Checked before expanding, so too many deltas are rejected and the loop never adds
            // past sampleCount.
            if (entry.SampleCount > sampleCount - durations.Count)
            {
                throw new GeneralMediaException($"Invalid number of time deltas. Expected: {sampleCount}");
            }

            for (var i = 0; i < entry.SampleCount; i++)
            {
                durations.Add(entry.SampleDelta);
            }
        }

        return durations.AsReadOnly();
    }

    private ReadOnlyCollection<long> GetSampleCompositionTickOffsets()
    {
        if (compositionOffsetEntries == null)
        {
            return null;
        }

        var offsets = new List<long>();

        foreach (var entry in compositionOffsetEntries)
        {
            if (entry.SampleCount > sampleCount - offsets.Count)
            {
                throw new GeneralMediaException($"Invalid number of composition offsets. Expected: {sampleCount}");
            }

            // Expands each run into one entry per sample, in the same index order as the decode
            // deltas.
            offsets.AddRange(Enumerable.Repeat(entry.SampleOffset, Convert.ToInt32(entry.SampleCount)));
        }

        return offsets.AsReadOnly();
    }

    /// <summary>
    /// Contains information about chunks.
    /// Spec: http://standards.iso.org/ittf/PubliclyAvailableStandards/c068960_ISO_IEC_14496-12_2015.zip -> 8.7.4 Sample to Chunk Box.
    /// </summary>
    private class Chunk
    {
        public Chunk(uint numberOfSamples, ulong offset)
        {
            NumberOfSamples = numberOfSamples;
            Offset = offset;
        }

        /// <summary>
        /// Returns the absolute position in the mp4 container.
        /// </summary>
        public ulong Offset { get; }

        public uint NumberOfSamples { get; }
    }
}
