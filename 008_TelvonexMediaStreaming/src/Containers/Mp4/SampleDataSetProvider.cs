/*
 * Puts together the media frames for a movie or one of its fragments from the video track and, if
 * there is one, the audio track. The sample set given to the constructor, if any, provides each
 * track's end tick offset as the starting point, so that timing carries on across fragments. Video
 * sample data has its NAL unit prefixes converted when the source and target formats differ, while
 * audio data is passed through unchanged. All frame times are based on the movie header's creation
 * time.
 */
using System;
using System.Linq;


namespace Telvonex.MediaStreaming.Containers.Mp4
{
	internal class SampleDataSetProvider
	{
		public SampleDataSetProvider(MovieBoxInfo movieBoxInfo, MovieFragmentBoxInfo movieFragmentBoxInfo, MediaDataBoxInfo mediaDataBoxInfo, SampleDataSet sampleDataSet)
		{
			this.movieBoxInfo = movieBoxInfo;
			this.movieFragmentBoxInfo = movieFragmentBoxInfo;
			this.mediaDataBoxInfo = mediaDataBoxInfo;
			this.sampleDataSet = sampleDataSet;
		}

		public SampleDataSet GetSampleDataSet()
		{
			var movieBaseTime = GetMovieBaseTime();

			var videoSampleDataCollection = GetVideoSampleDataCollection();

			if (movieBoxInfo.AudioTrackBox == null)
				return GetSampleDataSet(movieBaseTime, videoSampleDataCollection, null);

			var audioSampleDataCollection = GetAudioSampleDataCollection();
			return GetSampleDataSet(movieBaseTime, videoSampleDataCollection, audioSampleDataCollection);
		}

		private DateTime GetMovieBaseTime()
		{
			var creationTime = movieBoxInfo.MovieBox.MovieHeaderBox.CreationTime;
			// MP4 times count seconds from 1904-01-01 UTC. A zero creation time gives
			// DateTime.MinValue as the base time.
			return creationTime == 0 ? DateTime.MinValue : BaseTime.AddSeconds(creationTime);
		}

		private static SampleDataSet GetSampleDataSet(DateTime movieBaseTime, SampleDataCollection videoSampleDataCollection, SampleDataCollection audioSampleDataCollection)
		{
			return new SampleDataSet(GetNextMediaFrameProvider(movieBaseTime, videoSampleDataCollection, audioSampleDataCollection), videoSampleDataCollection.EndTicksOffset, audioSampleDataCollection?.EndTicksOffset);
		}

		private static NextMediaFrameProvider GetNextMediaFrameProvider(DateTime baseTime, SampleDataCollection videoSampleDataCollection, SampleDataCollection audioSampleDataCollection)
		{
			// With audio present, all frames from the video collection are listed first, followed
			// by all frames from the audio collection, as one sequence.
			return audioSampleDataCollection == null ? new NextMediaFrameProvider(videoSampleDataCollection.ToMediaFrames(baseTime)) : new NextMediaFrameProvider(new[] { videoSampleDataCollection, audioSampleDataCollection }.SelectMany(data => data.ToMediaFrames(baseTime)));
		}

		private SampleDataCollection GetVideoSampleDataCollection()
		{
			// With no previous sample set, the video timing starts at zero.
			var sampleDataCollectionProvider = new SampleDataCollectionProvider(movieFragmentBoxInfo, mediaDataBoxInfo, movieBoxInfo.MovieBox.MovieExtendsBox, movieBoxInfo.VideoTrackBox, MajorFormat.Video, sampleDataSet?.VideoEndTicksOffset ?? default(uint), span => GetAccessUnitData(span, movieBoxInfo.VideoTypeConversionInformation));
			return sampleDataCollectionProvider.GetSampleDataCollection();
		}

		private SampleDataCollection GetAudioSampleDataCollection()
		{
			var sampleDataCollectionProvider = new SampleDataCollectionProvider(movieFragmentBoxInfo, mediaDataBoxInfo, movieBoxInfo.MovieBox.MovieExtendsBox, movieBoxInfo.AudioTrackBox, MajorFormat.Audio, sampleDataSet?.AudioEndTicksOffset ?? default(uint), span => span);
			return sampleDataCollectionProvider.GetSampleDataCollection();
		}

		private static DataSpan GetAccessUnitData(DataSpan sourceData, VideoTypeConversionInformation videoTypeConversionInformation)
		{
			var sourceNalUnitPrefixFormat = videoTypeConversionInformation.SourceNalUnitPrefixFormat;
			var targetNalUnitPrefixFormat = videoTypeConversionInformation.TargetNalUnitPrefixFormat;

			// When the two prefix formats match, the span is returned unchanged; otherwise it is
			// split into NAL units and written out again using the target prefix format.
			return sourceNalUnitPrefixFormat == targetNalUnitPrefixFormat ? sourceData : NalUnitPrefixService.ToPrefixedData(NalUnitPrefixService.GetNalUnits(sourceData, sourceNalUnitPrefixFormat), targetNalUnitPrefixFormat);
		}

		private readonly MovieBoxInfo movieBoxInfo;
		private readonly MovieFragmentBoxInfo movieFragmentBoxInfo;
		private readonly MediaDataBoxInfo mediaDataBoxInfo;
		/// <summary>
		/// This is the set from the previous pass, or null, and it supplies only the end tick
		/// offsets.
		/// </summary>
		private readonly SampleDataSet sampleDataSet;

		private static readonly DateTime BaseTime = DateTime.SpecifyKind(new DateTime(1904, 1, 1), DateTimeKind.Utc);
	}
}
