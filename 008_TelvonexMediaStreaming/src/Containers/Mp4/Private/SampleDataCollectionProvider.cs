/*
 * Chooses how to extract one track's samples: from a movie fragment when fragment info is
 * supplied, otherwise from the track's sample table. Both paths yield a SampleDataCollection
 * holding the samples, an end tick offset and the timescale from the track's media header. The
 * fragmented path starts the end tick count at the supplied ticks offset and passes it to the
 * samples provider by reference, so the updated value becomes the collection's end. The
 * non-fragmented path counts from zero. Both box lookups match on the track header's ID and throw
 * when nothing matches.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class SampleDataCollectionProvider
{
    private readonly Func<DataSpan, DataSpan> accessUnitPrefixConverter;
    private readonly MediaDataBoxInfo mediaDataBoxInfo;
    private readonly MajorFormat majorFormat;
    private readonly MovieExtendsBox movieExtendsBox;
    private readonly MovieFragmentBoxInfo movieFragmentBoxInfo;
    /// <summary>
    /// This is the starting tick count for fragmented reading only. The non-fragmented path never
    /// reads it.
    /// </summary>
    private readonly uint ticksOffset;
    private readonly TrackBox trackBox;

    public SampleDataCollectionProvider(
        MovieFragmentBoxInfo movieFragmentBoxInfo,
        MediaDataBoxInfo mediaDataBoxInfo,
        MovieExtendsBox movieExtendsBox,
        TrackBox trackBox,
        MajorFormat majorFormat,
        uint ticksOffset,
        Func<DataSpan, DataSpan> accessUnitPrefixConverter)
    {
        this.movieFragmentBoxInfo = movieFragmentBoxInfo;
        this.mediaDataBoxInfo = mediaDataBoxInfo;
        this.movieExtendsBox = movieExtendsBox;
        this.trackBox = trackBox;
        this.majorFormat = majorFormat;
        this.ticksOffset = ticksOffset;
        this.accessUnitPrefixConverter = accessUnitPrefixConverter;
    }

    public SampleDataCollection GetSampleDataCollection()
    {
        // A non-null fragment info is the only switch. The extends box is consulted only on the
        // fragmented path.
        if (movieFragmentBoxInfo != null)
        {
            return GetFragmentedSampleDataCollection();
        }

        return GetNonFragmentedSampleDataCollection();
    }

    private SampleDataCollection GetNonFragmentedSampleDataCollection()
    {
        var samplesProvider = new NonFragmentedSamplesProvider(trackBox.MediaBox.MediaInformationBox.SampleTableBox, mediaDataBoxInfo, accessUnitPrefixConverter);
        var samples = samplesProvider.GetSamples(out var endTicksOffset);
        return new SampleDataCollection(samples, endTicksOffset, majorFormat, trackBox.MediaBox.MediaHeaderBox.Timescale);
    }

    private SampleDataCollection GetFragmentedSampleDataCollection()
    {
        var trackId = trackBox.TrackHeaderBox.TrackId;
        TrackFragmentBox trackFragmentBox = GetTrackFragmentBox(trackId);

        var samplesProvider = new FragmentedSamplesProvider(
            GetTrackExtendsBox(trackId),
            trackFragmentBox,
            movieFragmentBoxInfo.BoxPosition,
            mediaDataBoxInfo,
            accessUnitPrefixConverter);

        uint endTicksOffset = ticksOffset;
        var samples = samplesProvider.GetSamples(ref endTicksOffset);

        return new SampleDataCollection(samples, endTicksOffset, majorFormat, trackBox.MediaBox.MediaHeaderBox.Timescale);
    }

    private TrackExtendsBox GetTrackExtendsBox(uint trackId)
    {
        // A null extends box and a missing track entry both end in the same exception.
        TrackExtendsBox result = movieExtendsBox?.TrackExtendsBoxes.FirstOrDefault(box => box.TrackId == trackId);

        if (result == null)
        {
            throw new GeneralMediaException($"Missing TrackExtendsBox with Track ID {trackId}.");
        }

        return result;
    }

    private TrackFragmentBox GetTrackFragmentBox(uint trackId)
    {
        // When several track fragments share the track ID, the first one wins.
        TrackFragmentBox result = movieFragmentBoxInfo.Box.TrackFragmentBoxes.FirstOrDefault(box => box.TrackFragmentHeaderBox.TrackId == trackId);

        if (result == null)
        {
            throw new GeneralMediaException($"Missing TrackFragmentBox with Track ID {trackId}.");
        }

        return result;
    }
}
