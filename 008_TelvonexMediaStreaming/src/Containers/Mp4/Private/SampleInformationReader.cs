/*
 * Gives per-sample access to one track's media box: the sample count, decoding time, sync status
 * and payload span. On first use the sample tables are expanded into flat per-sample lists of file
 * positions, durations, composition offsets and dependencies. Payloads come either from an
 * in-memory media data box or, when none is given, from the provideData callback. Decoding times
 * are computed relative to PreviousDecodingTime, which the caller advances and which may not move
 * backwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class SampleInformationReader
{
    /// <summary>
    /// MP4 header times count seconds from midnight, 1 January 1904 UTC.
    /// </summary>
    private static readonly DateTime BaseTime = DateTime.SpecifyKind(new DateTime(1904, 1, 1), DateTimeKind.Utc);

    private readonly ProvideExactDataSpan provideData;
    private DateTime previousDecodingTime;
    private bool hasBeenInitialized;

    public SampleInformationReader(MediaBox mediaBox, MediaDataBox mediaDataBox, ProvideExactDataSpan provideData)
    {
        Parameter.RequiresNotNull(mediaBox, nameof(mediaBox));
        // At least one payload source is required: a media data box or a callback that supplies
        // data by position and size.
        Parameter.Requires(mediaDataBox != null || provideData != null);

        this.MediaBox = mediaBox;
        this.MediaDataBox = mediaDataBox;
        this.provideData = provideData;
    }

    public DateTime PreviousDecodingTime
    {
        get => previousDecodingTime;
        set
        {
            // Rejects a time earlier than the current one; an equal value is accepted.
            if (value < previousDecodingTime)
            {
                throw new GeneralMediaException($"New media frame timestamp: {value.ToString("o", CultureInfo.InvariantCulture)}  " +
                                                $"is before previous one: {previousDecodingTime.ToString("o", CultureInfo.InvariantCulture)}");
            }

            previousDecodingTime = value;
        }
    }

    protected MediaBox MediaBox { get; }
    protected IReadOnlyList<long> SampleTimeOffsets { get; private set; }
    protected IReadOnlyList<int> SampleDependencies { get; private set; }

    private MediaDataBox MediaDataBox { get; }
    private IReadOnlyList<ulong> SampleDataPositions { get; set; }
    private IReadOnlyList<uint> SampleDeltas { get; set; }

    public int GetSampleCount()
    {
        InitializeIfUninitialized();
        // The count comes from the expanded time-to-sample table, which has one delta per sample.
        return SampleDeltas.Count;
    }

    public DateTime GetDecodingTime(int sampleIndex)
    {
        InitializeIfUninitialized();
        var sampleTimeScale = this.MediaBox.MediaHeaderBox.Timescale;
        // Does not advance the running time: the result is the stored previous decoding time plus
        // this sample's delta divided by the timescale. For example, with timescale 90000 and
        // delta 3000 the result lies 1/30 second after it.
        return GetDecodingTime(GetSampleDelta(sampleIndex), sampleTimeScale, previousDecodingTime);
    }

    public bool IsSyncPoint(int sampleIndex)
    {
        InitializeIfUninitialized();
        var syncSampleNumbers = this.MediaBox.MediaInformationBox.SampleTableBox.SyncSampleBox.SyncSampleNumbers;
        // Sync sample numbers are 1-based, so index 0 matches number 1.
        return syncSampleNumbers.Contains((uint)sampleIndex + 1);
    }

    /// <summary>
    /// Returns a DataSpan that is valid for memory pointed to by Position and SampleSize.
    /// </summary>
    /// <param name="sampleIndex">The index of the sample to get data for.</param>
    /// <returns>Data for a frame.</returns>
    public virtual DataSpan GetMediaFrameDataSpan(int sampleIndex)
    {
        InitializeIfUninitialized();
        var sampleSize = GetSampleSize(sampleIndex);

        if (MediaDataBox != null)
        {
            var mediaDataBoxSource = MediaDataBox.MediaDataSpan;
            var mediaDataBoxStart = (long)MediaDataBox.BeginPosition;
            // Sample positions are absolute offsets. Subtracting the box's begin position turns
            // them into offsets inside the box's data span.
            var offset = (long)SampleDataPositions[sampleIndex] - mediaDataBoxStart;
            return mediaDataBoxSource.Slice((uint)offset, sampleSize);
        }

        var sampleDataOffset = SampleDataPositions[sampleIndex];
        // Without a media data box, the absolute position and the size are handed to the callback.
        return provideData((ulong)sampleDataOffset, sampleSize);
    }

    protected void InitializeIfUninitialized()
    {
        if (!hasBeenInitialized)
        {
            Initialize();
        }
    }

    private uint GetSampleSize(int sampleIndex)
    {
        var sampleTable = this.MediaBox.MediaInformationBox.SampleTableBox;
        var sampleSizeBox = sampleTable.SampleSizeBox;
        // A non-zero default size applies to every sample; the per-sample size list is used only
        // when the default is zero.
        return sampleSizeBox.DefaultSampleSize != 0 ? sampleSizeBox.DefaultSampleSize : sampleTable.SampleSizeBox.EntrySizes[sampleIndex];
    }

    private static DateTime GetDecodingTime(uint sampleDelta,
                                            uint sampleTimeScale,
                                            DateTime previousEncodingTime)
    {
        return previousEncodingTime.AddSeconds((double)sampleDelta / sampleTimeScale);
    }

    private uint GetSampleDelta(int sampleIndex)
    {
        // An index past the expanded deltas throws a media exception instead of an index error.
        if (sampleIndex < SampleDeltas.Count)
        {
            return SampleDeltas[sampleIndex];
        }

        throw new GeneralMediaException($"Could not get the time to sample delta for sample at sampleIndex {sampleIndex}");
    }

    private void Initialize()
    {
        if (hasBeenInitialized)
        {
            throw new GeneralMediaException($"{GetType().Name} has already been initialized");
        }

        // The running time starts at the media header's creation time, counted in seconds from the
        // 1904 epoch.
        previousDecodingTime = BaseTime.AddSeconds(this.MediaBox.MediaHeaderBox.CreationTime);
        SampleDataPositions = SampleParser.GetPositions(this.MediaBox);
        SampleTimeOffsets = SampleParser.GetTimeOffsets(this.MediaBox);
        SampleDeltas = SampleParser.GetSampleDeltas(this.MediaBox);
        SampleDependencies = SampleParser.GetSampleDependencies(this.MediaBox);

        hasBeenInitialized = true;
    }
}
