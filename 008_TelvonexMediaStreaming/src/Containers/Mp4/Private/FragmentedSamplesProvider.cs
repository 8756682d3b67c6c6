/*
 * Turns one track fragment of a fragmented MP4 into a list of samples, each with its sync-point
 * flag, timing in ticks and a slice of the media data. The constructor pulls the run box out of
 * the track fragment and records where the media data box sits. GetSamples first checks that
 * durations and sizes can be resolved and that the run's per-sample lists are long enough, then
 * slices the samples in order. Each per-sample value comes from the run box first, then from the
 * fragment header defaults, then from the track extends defaults. The caller's tick counter is
 * advanced by each duration, so consecutive fragments line up in time.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class FragmentedSamplesProvider
{
    /// <summary>
    /// Optional source of track-wide defaults, used only when neither the run nor the fragment
    /// header supplies a value.
    /// </summary>
    private readonly TrackExtendsBox? trackExtendsBox;
    private readonly TrackFragmentHeaderBox trackFragmentHeaderBox;
    private readonly TrackFragmentRunBox trackFragmentRunBox;
    private readonly DataSpan mediaDataSpan;
    private readonly uint movieFragmentPosition;
    private readonly uint mediaDataPosition;
    /// <summary>
    /// Applied to every sample slice before it is stored in the result.
    /// </summary>
    private readonly Func<DataSpan, DataSpan> accessUnitPrefixConverter;

    public FragmentedSamplesProvider(TrackExtendsBox? trackExtendsBox, TrackFragmentBox trackFragmentBox, uint movieFragmentPosition, MediaDataBoxInfo mediaDataBoxInfo, Func<DataSpan, DataSpan> accessUnitPrefixConverter)
    {
        this.trackExtendsBox = trackExtendsBox;
        this.movieFragmentPosition = movieFragmentPosition;
        this.accessUnitPrefixConverter = accessUnitPrefixConverter;
        mediaDataSpan = mediaDataBoxInfo.MediaDataSpan;
        mediaDataPosition = mediaDataBoxInfo.Position;
        trackFragmentRunBox = GetTrackFragmentRunBox(trackFragmentBox);
        trackFragmentHeaderBox = trackFragmentBox.TrackFragmentHeaderBox;
    }

    /// <summary>
    /// On entry, ticksOffset is the decode time of the first sample; on return, it is the time
    /// after the last sample. For example, entering at 1000 with two samples of duration 512 leaves
    /// it at 2024. The verification calls must come before the loop because GetSampleDuration and
    /// GetSampleSize rely on them.
    /// </summary>
    public IReadOnlyList<SampleData> GetSamples(ref uint ticksOffset)
    {
        VerifySampleDurationsPresent();
        VerifySampleSizesPresent();
        VerifySampleEntriesPresent();

        var offset = GetMediaDataOffset();
        VerifySampleDataAvailable(offset);
        var samples = new SampleData[trackFragmentRunBox.SampleCount];
        for (var i = 0; i < samples.Length; i++)
        {
            var isSyncPoint = IsSyncPoint(i, trackFragmentRunBox.SampleFlags);
            var sampleSize = GetSampleSize(i);
            var sampleTicksOffset = GetSampleTicksOffset(ticksOffset, i);
            var dataSpan = mediaDataSpan.Slice(offset, sampleSize);
            var convertedSpan = accessUnitPrefixConverter(dataSpan);
            samples[i] = new SampleData(isSyncPoint, sampleTicksOffset, convertedSpan);
            var sampleDuration = GetSampleDuration(i);
            ticksOffset += sampleDuration;
            // Samples are contiguous in the media data, so each one begins where the previous one
            // ended.
            offset += sampleSize; 
        }
        return samples;
    }

    private static TrackFragmentRunBox GetTrackFragmentRunBox(TrackFragmentBox trackFragmentBox)
    {
        if (trackFragmentBox.TrackFragmentRunBox == null)
            throw new GeneralMediaException("Missing TrackFragmentRunBox.");

        return trackFragmentBox.TrackFragmentRunBox;
    }

    private void VerifySampleSizesPresent()
    {
        if (trackFragmentRunBox.SampleSizes == null
            && trackFragmentHeaderBox.DefaultSampleSize == null
            && trackExtendsBox?.DefaultSampleSize is null)
        {
            throw new GeneralMediaException("Missing sample sizes.");
        }
    }

    private void VerifySampleEntriesPresent()
    {
        // Any per-sample list that is present must have at least SampleCount entries; a missing
        // list is allowed because defaults then apply.
        var sampleCount = (long)trackFragmentRunBox.SampleCount;
        if (HasFewerEntries(trackFragmentRunBox.SampleSizes, sampleCount)
            || HasFewerEntries(trackFragmentRunBox.SampleDurations, sampleCount)
            || HasFewerEntries(trackFragmentRunBox.SampleFlags, sampleCount)
            || HasFewerEntries(trackFragmentRunBox.SampleCompositionTimeOffsets, sampleCount))
        {
            throw new GeneralMediaException("Sample count exceeds the number of sample entries.");
        }
    }

    private static bool HasFewerEntries<T>(IReadOnlyList<T>? entries, long count)
    {
        return entries != null && entries.Count < count;
    }

    private uint GetMediaDataOffset()
    {
        var dataOffset = GetDataOffset();
        // The absolute offset must fall inside the media data; for example, an absolute offset of
        // 5200 with the media data at position 5192 gives a relative offset of 8.
        if (dataOffset < mediaDataPosition || dataOffset - mediaDataPosition > (ulong)mediaDataSpan.Length)
            throw new GeneralMediaException("Sample data offset is outside the media data.");
        return (uint)(dataOffset - mediaDataPosition);
    }

    private void VerifySampleDataAvailable(uint offset)
    {
        // Sizes are summed in 64 bits, so many large sizes cannot wrap before the comparison with
        // the media data length.
        ulong requiredSize = 0;
        var sampleSizes = trackFragmentRunBox.SampleSizes;
        if (sampleSizes != null)
        {
            for (var i = 0; i < (long)trackFragmentRunBox.SampleCount; i++)
                requiredSize += sampleSizes[i];
        }
        else
        {
            // Without per-sample sizes every sample has the same default size, so the total is the
            // count times that size.
            requiredSize = (ulong)trackFragmentRunBox.SampleCount * (ulong)(trackFragmentHeaderBox.DefaultSampleSize ?? trackExtendsBox?.DefaultSampleSize ?? 0u);
        }

        if (offset + requiredSize > (ulong)mediaDataSpan.Length)
            throw new GeneralMediaException("Sample sizes exceed the available media data.");
    }

    private void VerifySampleDurationsPresent()
    {
        if (trackFragmentRunBox.SampleDurations == null
            && trackFragmentHeaderBox.DefaultSampleDuration == null
            && trackExtendsBox?.DefaultSampleDuration is null)
        {
            throw new GeneralMediaException("Missing sample durations.");
        }
    }

    private ulong GetDataOffset()
    {
        // Without an explicit base offset in the fragment header, the run's data offset is
        // measured from the start of the movie fragment.
        var baseOffset = trackFragmentHeaderBox.BaseDataOffset ?? movieFragmentPosition;
        if (trackFragmentRunBox.DataOffset != null)
            return baseOffset + (ulong)trackFragmentRunBox.DataOffset.Value;
        throw new GeneralMediaException("Missing TrackFragmentRunBox.DataOffset");
    }

    private SampleFlags GetSampleFlags(int sampleIndex, IReadOnlyList<SampleFlags>? sampleFlagsCollection)
    {
        if (sampleFlagsCollection != null)
            return sampleFlagsCollection[sampleIndex];
        // Per-sample flags win. Otherwise the first sample may carry its own flags, and the rest
        // fall back to the header, then the track-wide defaults, and finally to empty flags, which
        // count as a sync point.
        if (sampleIndex == 0 && trackFragmentRunBox.FirstSampleFlags is { } firstSampleFlags)
            return firstSampleFlags;
        return trackFragmentHeaderBox.DefaultSampleFlags ?? trackExtendsBox?.DefaultSampleFlags ?? SampleFlags.None;
    }

    private bool IsSyncPoint(int sampleIndex, IReadOnlyList<SampleFlags>? sampleFlagsCollection)
    {
        var sampleFlags = GetSampleFlags(sampleIndex, sampleFlagsCollection);
        // A sample is a sync point unless its difference-sample bit is set.
        return (sampleFlags & SampleFlags.IsDifferenceSample) != SampleFlags.IsDifferenceSample;
    }

    private long GetSampleTicksOffset(uint ticksOffset, int sampleIndex)
    {
        if (trackFragmentRunBox.SampleCompositionTimeOffsets is null)
        {
            return ticksOffset;
        }

        // The composition offset shifts presentation time away from decode time; for example,
        // decode tick 1000 with an offset of 512 yields 1512.
        return ticksOffset + trackFragmentRunBox.SampleCompositionTimeOffsets[sampleIndex];
    }
    
    private uint GetSampleDuration(int sampleIndex)
    {
        // The null-forgiving access is reached only when the run and the header both lack a
        // duration. In that case VerifySampleDurationsPresent has already ensured that a track
        // extends box with a default duration exists.
        return trackFragmentRunBox.SampleDurations?[sampleIndex]
            ?? trackFragmentHeaderBox.DefaultSampleDuration
            ?? trackExtendsBox!.DefaultSampleDuration;
    }

    private uint GetSampleSize(int index)
    {
        // The final zero is never reached through GetSamples, because VerifySampleSizesPresent
        // rejects that case first.
        return trackFragmentRunBox.SampleSizes?[index]
               ?? trackFragmentHeaderBox.DefaultSampleSize
               ?? trackExtendsBox?.DefaultSampleSize
               ?? 0u;
    }
}
