/*
 * Builds the sample data collection for one track, taking either the non-fragmented path or, when
 * movie fragment information is present, the fragmented path. The fragmented path finds the
 * track's extends box and track fragment box by track ID and continues timing from the ticks
 * offset it was given. Both paths tag the result with the track's major format and its media
 * header timescale.
 */
using System;
using System.Linq;


namespace Telvonex.MediaStreaming.Containers.Mp4
{
	internal class SampleDataCollectionProvider
	{
		public SampleDataCollectionProvider(MovieFragmentBoxInfo movieFragmentBoxInfo, MediaDataBoxInfo mediaDataBoxInfo, MovieExtendsBox movieExtendsBox, TrackBox trackBox, MajorFormat majorFormat, uint ticksOffset, Func<DataSpan, DataSpan> accessUnitPrefixConverter)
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
			// Whether movie fragment information is present decides which sample layout gets read.
			return movieFragmentBoxInfo == null ? GetNonFragmentedSampleDataCollection() : GetFragmentedSampleDataCollection();
		}

		private SampleDataCollection GetNonFragmentedSampleDataCollection()
		{
			var provider = new NonFragmentedSamplesProvider(trackBox.MediaBox.MediaInformationBox.SampleTableBox, mediaDataBoxInfo, accessUnitPrefixConverter);
			// The non-fragmented path always starts timing at zero and ignores the ticks offset
			// passed to the constructor.
			var ticksOffset = default(uint);
			var sampleData = provider.GetSamples(out ticksOffset);
			return new SampleDataCollection(sampleData, ticksOffset, majorFormat, trackBox.MediaBox.MediaHeaderBox.Timescale);
		}

		private SampleDataCollection GetFragmentedSampleDataCollection()
		{
			var trackId = trackBox.TrackHeaderBox.TrackId;

			var trackFragmentBox = GetTrackFragmentBox(trackId);

			var provider = new FragmentedSamplesProvider(GetTrackExtendsBox(trackId), trackFragmentBox, movieFragmentBoxInfo.BoxPosition, mediaDataBoxInfo, accessUnitPrefixConverter);
			var ticksOffset = this.ticksOffset;
			// The provider starts from the previous end offset and moves it forward through the
			// ref argument, so the collection records where this fragment's timing ends.
			var sampleData = provider.GetSamples(ref ticksOffset);
			return new SampleDataCollection(sampleData, ticksOffset, majorFormat, trackBox.MediaBox.MediaHeaderBox.Timescale);
		}

		private TrackExtendsBox GetTrackExtendsBox(uint trackId)
		{
			// A missing movie extends box is treated the same as one with no entry for this track.
			var trackExtendsBox = movieExtendsBox?.TrackExtendsBoxes.FirstOrDefault(box => box.TrackId == trackId);
			if (trackExtendsBox == null)
				throw new MediaException("Missing TrackExtendsBox with Track ID {0}.", trackId);

			return trackExtendsBox;
		}

		private TrackFragmentBox GetTrackFragmentBox(uint trackId)
		{
			var trackFragmentBox = movieFragmentBoxInfo.Box.TrackFragmentBoxes.FirstOrDefault(box => box.TrackFragmentHeaderBox.TrackId == trackId);
			if (trackFragmentBox == null)
				throw new MediaException("Missing TrackFragmentBox with Track ID {0}.", trackId);

			return trackFragmentBox;
		}

		private readonly MovieFragmentBoxInfo movieFragmentBoxInfo;
		private readonly MediaDataBoxInfo mediaDataBoxInfo;
		private readonly MovieExtendsBox movieExtendsBox;
		private readonly TrackBox trackBox;
		private readonly MajorFormat majorFormat;
		private readonly uint ticksOffset;
		private readonly Func<DataSpan, DataSpan> accessUnitPrefixConverter;
	}
}
