/*
 * Turns one movie fragment's parsed boxes into a SampleDataSet. GetSampleDataSet takes the base
 * time from the movie header and builds a video sample collection. When the movie has an audio
 * track, it also builds an audio collection. Each collection is built through
 * SampleDataCollectionProvider with a payload conversion callback, and the collections' media
 * frames are put behind one NextMediaFrameProvider. When a SampleDataSet is passed to the
 * constructor, its end tick offsets are handed to the new collection providers; without one, zero
 * is passed for both tracks.
 */
using System;
using System.Linq;
using Telvonex.MediaStreaming.Containers.Mp4.Private.Av1;
using Telvonex.MediaStreaming.Containers.Mp4.Private.H264;
using Telvonex.MediaStreaming.Containers.Mp4.Private.H265;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class SampleDataSetProvider
{
    /// <summary>
    /// MP4 header times count seconds from midnight, 1 January 1904 UTC.
    /// </summary>
    private static readonly DateTime BaseTime = DateTime.SpecifyKind(new DateTime(1904, 1, 1), DateTimeKind.Utc);
    private readonly MovieBoxInfo movieBoxInfo;
    private readonly MovieFragmentBoxInfo movieFragmentBoxInfo;
    private readonly MediaDataBoxInfo mediaDataBoxInfo;
    /// <summary>
    /// May be null; only its video and audio end tick offsets are read, and they are passed on to
    /// SampleDataCollectionProvider.
    /// </summary>
    private readonly SampleDataSet sampleDataSet;

    public SampleDataSetProvider(MovieBoxInfo movieBoxInfo,
                                 MovieFragmentBoxInfo movieFragmentBoxInfo,
                                 MediaDataBoxInfo mediaDataBoxInfo,
                                 SampleDataSet sampleDataSet)
    {
        this.movieBoxInfo = movieBoxInfo;
        this.movieFragmentBoxInfo = movieFragmentBoxInfo;
        this.mediaDataBoxInfo = mediaDataBoxInfo;
        this.sampleDataSet = sampleDataSet;
    }

    /// <summary>
    /// The base time is computed once and shared by the video and audio frames.
    /// </summary>
    public SampleDataSet GetSampleDataSet()
    {
        var movieBaseTime = GetMovieBaseTime();
        var videoSampleDataCollection = GetVideoSampleDataCollection();

        // Without an audio track the set is built from video alone, and its audio end offset stays
        // null.
        if (movieBoxInfo.AudioTrackBox == null)
        {
            return GetSampleDataSet(movieBaseTime, videoSampleDataCollection, null);
        }

        var audioSampleDataCollection = GetAudioSampleDataCollection();
        return GetSampleDataSet(movieBaseTime, videoSampleDataCollection, audioSampleDataCollection);
    }

    private DateTime GetMovieBaseTime()
    {
        var movieHeaderBoxCreationTime = movieBoxInfo.MovieBox.MovieHeaderBox.CreationTime;
        // A creation time of zero is treated as unset and yields DateTime.MinValue instead of the
        // 1904 epoch; otherwise, for example, 86400 gives 2 January 1904.
        return movieHeaderBoxCreationTime != 0 ? BaseTime.AddSeconds(movieHeaderBoxCreationTime) : DateTime.MinValue;
    }

    /// <summary>
    /// The audio collection may be null, and then the audio end offset in the result is null too.
    /// </summary>
    private static SampleDataSet GetSampleDataSet(DateTime movieBaseTime, 
                                                  SampleDataCollection videoSampleDataCollection, 
                                                  SampleDataCollection audioSampleDataCollection)
    {
        return new SampleDataSet(GetNextMediaFrameProvider(movieBaseTime, videoSampleDataCollection, audioSampleDataCollection),
                                 videoSampleDataCollection.EndTicksOffset,
                                 audioSampleDataCollection?.EndTicksOffset);
    }

    private static NextMediaFrameProvider GetNextMediaFrameProvider(DateTime baseTime,
                                                                    SampleDataCollection videoSampleDataCollection,
                                                                    SampleDataCollection audioSampleDataCollection)
    {
        if (audioSampleDataCollection == null)
        {
            return new NextMediaFrameProvider(videoSampleDataCollection.ToMediaFrames(baseTime));
        }

        var sampleDataCollections = new[]
        {
            videoSampleDataCollection,
            audioSampleDataCollection
        };

        // SelectMany yields every video frame first and then every audio frame; nothing here
        // merges the two by timestamp.
        return new NextMediaFrameProvider(sampleDataCollections.SelectMany(data => data.ToMediaFrames(baseTime)));
    }

    private SampleDataCollection GetVideoSampleDataCollection()
    {
        // The callback converts each video sample's payload to the target NAL unit prefix format
        // before it becomes frame data.
        var provider = new SampleDataCollectionProvider(movieFragmentBoxInfo,
                                                        mediaDataBoxInfo,
                                                        movieBoxInfo.MovieBox.MovieExtendsBox,
                                                        movieBoxInfo.VideoTrackBox,
                                                        MajorFormat.Video,
                                                        sampleDataSet?.VideoEndTicksOffset ?? 0,
                                                        span => GetAccessUnitData(span,
                                                                                  movieBoxInfo.VideoTypeConversionInformation));

        return provider.GetSampleDataCollection();
    }

    private SampleDataCollection GetAudioSampleDataCollection()
    {
        // Reads the same fragment and media data boxes as the video path but uses the audio track
        // box, so each collection indexes its own track.
        var provider = new SampleDataCollectionProvider(movieFragmentBoxInfo,
                                                        mediaDataBoxInfo,
                                                        movieBoxInfo.MovieBox.MovieExtendsBox,
                                                        movieBoxInfo.AudioTrackBox,
                                                        MajorFormat.Audio,
                                                        sampleDataSet?.AudioEndTicksOffset ?? 0,
                                                        span => span);    // The source data is already in the target format. No conversion is needed

        return provider.GetSampleDataCollection();
    }

    /// <summary>
    /// Returns the input span untouched when the source and target prefix formats match. Otherwise
    /// it splits the access unit into NAL units by the source prefix format and joins them again
    /// with the target prefix.
    /// </summary>
    private static DataSpan GetAccessUnitData(DataSpan sourceData,
                                              VideoTypeConversionInformation videoTypeConversionInformation)
    {
        var sourceNalUnitPrefixFormat = videoTypeConversionInformation.SourceNalUnitPrefixFormat;
        var targetNalUnitPrefixFormat = videoTypeConversionInformation.TargetNalUnitPrefixFormat;

        if (sourceNalUnitPrefixFormat == targetNalUnitPrefixFormat)
        {
            return sourceData;
        }

        var nalUnits = NalUnitPrefixService.GetNalUnits(sourceData, sourceNalUnitPrefixFormat);
        return NalUnitPrefixService.ToPrefixedData(nalUnits, targetNalUnitPrefixFormat);
    }
}
