/*
 * Turns an MP4 movie box and its sample data into a stream of media frames. The first call to
 * GetNextMediaFrame sets up sample readers for the sound and video tracks and returns a single
 * frame that announces the H.264 type and, when the audio track has channels, the AAC type. Each
 * later call returns one audio or video sample, picking whichever stream should come next by
 * timing, and ends with an end-of-stream frame. Per-track sample indices and counts are kept in
 * fields, and the sample readers' PreviousDecodingTime is updated every time an index moves on.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;


namespace Telvonex.MediaStreaming.Containers.Mp4
{
	internal class Mp4MediaFrameReader
	{
		public Mp4MediaFrameReader(MovieBox movieBox, MediaDataBox mediaDataBox, ITelvonexMediaTypeService telvonexMediaTypeService, ProvideExactDataSpan provideData)
		{
			Parameter.RequiresNotNull(movieBox);
			Parameter.RequiresNotNull(telvonexMediaTypeService);
			// Either a media data box or a data-providing delegate has to be present; both are
			// passed unchanged to each sample information reader.
			Parameter.Requires(mediaDataBox != null || provideData != null);

			this.movieBox = movieBox;
			this.mediaDataBox = mediaDataBox;
			this.telvonexMediaTypeService = telvonexMediaTypeService;
			this.provideData = provideData;
		}

		public MediaFrame GetNextMediaFrame()
		{
			// The first call only initializes and returns the media-type frame, so sample frames
			// begin with the second call.
			if (!hasSentMediaType)
			{
				Initialize();

				var mediaTypes = new List<TelvonexMediaType>();
				// The video type always comes first and the audio type second, and the audio type
				// is added only when the sound track reports a nonzero channel count.
				mediaTypes.Add(GetVideoMediaType());

				if (hasSound)
					mediaTypes.Add(GetAudioMediaType());

				hasSentMediaType = true;

				return telvonexMediaTypeService.CreateMediaTypeFrame(mediaTypes);
			}

			return GetNextMediaFrameInternal();
		}

		private void Initialize()
		{
			var hasReadVideoTrack = false;

			// The index is reset here, but the audio index and counts keep whatever values they
			// already hold.
			videoSampleIndex = 0;

			foreach (var trackBox in movieBox.TrackBoxes)
			{
				var mediaBox = trackBox.MediaBox;
				switch (mediaBox.HandlerReferenceBox.HandlerType)
				{
					case HandlerType.Sound:
						audioSampleInformationReader = new SampleInformationReader(mediaBox, mediaDataBox, provideData);
						audioSampleCount = audioSampleInformationReader.GetSampleCount();

						var audioDecoderSpecificInfo = (Mp4AudioDecoderSpecificInfo)GetMp4AudioSampleEntry().ElementaryStreamDescriptorBox.ESDescriptor.DecoderConfigDescriptor.DecoderSpecificInfo;
						// hasSound only decides whether an audio media type is announced;
						// audioSampleCount is already set by this point either way.
						hasSound = ChannelConfigurationHelper.GetNumberOfChannels(audioDecoderSpecificInfo.ChannelConfiguration) != 0;

						break;

					case HandlerType.Video:
						videoSampleInformationReader = new H26xSampleInformationReader(mediaBox, mediaDataBox, provideData);
						videoSampleCount = videoSampleInformationReader.GetSampleCount();
						hasReadVideoTrack = true;

						break;

					default:
						// A track whose handler is neither sound nor video stops initialization,
						// so a movie that also holds any other track type is rejected.
						throw new MediaException("Unexpected Track type: {0}", mediaBox.HandlerReferenceBox.HandlerType);
				}
			}

			if (!hasReadVideoTrack)
				throw new MediaException("No video track in movie box");

			// This has to run after the video reader exists, and it has to run before any frame is
			// read so that the shortened count applies to every frame.
			SubtractTrailingBFramesFromVideoSampleCount();
		}

		private TelvonexMediaType GetVideoMediaType()
		{
			var avcDecoderConfigurationRecord = GetAvcSampleEntry().AvcConfigurationBox.AvcDecoderConfigurationRecord;

			// Sequence parameter sets are placed before picture parameter sets in a single list.
			IReadOnlyList<DataSpan> parameterSets = avcDecoderConfigurationRecord.SequenceParameterSets.Concat(avcDecoderConfigurationRecord.PictureParameterSets).ToList();

			return telvonexMediaTypeService.CreateH264VideoType(parameterSets, mediaSubtype: DirectShowMediaSubtype.H264);
		}

		private TelvonexMediaType GetAudioMediaType()
		{
			var sampleEntry = GetMp4AudioSampleEntry();
			var audioDecoderSpecificInfo = (Mp4AudioDecoderSpecificInfo)sampleEntry.ElementaryStreamDescriptorBox.ESDescriptor.DecoderConfigDescriptor.DecoderSpecificInfo;

			return telvonexMediaTypeService.CreateAacAudioType(
				ChannelConfigurationHelper.GetNumberOfChannels(audioDecoderSpecificInfo.ChannelConfiguration),
				(uint)((int) sampleEntry.SampleRate >> 16),
				SamplingFrequencyIndexHelper.ToInt(audioDecoderSpecificInfo.SamplingFrequencyIndex));
		}

		private AvcSampleEntry GetAvcSampleEntry()
		{
			// Only the first sample entry of the first video track is checked, and that entry has
			// to be an AVC entry.
			var avcSampleEntry = movieBox.TrackBoxes.First(t => t.MediaBox.HandlerReferenceBox.HandlerType == HandlerType.Video).MediaBox.MediaInformationBox.SampleTableBox.SampleDescriptionBox.SampleEntries[0] as AvcSampleEntry;
			if (avcSampleEntry == null)
				throw new MediaException("Found unsupported video encoding in MP4 container.");

			return avcSampleEntry;
		}

		private Mp4AudioSampleEntry GetMp4AudioSampleEntry()
		{
			var audioTrackBox = movieBox.TrackBoxes.FirstOrDefault(t => t.MediaBox.HandlerReferenceBox.HandlerType == HandlerType.Sound);
			if (audioTrackBox == null)
				throw new MediaException("No audio track box found");

			var sampleEntry = audioTrackBox.MediaBox.MediaInformationBox.SampleTableBox.SampleDescriptionBox.SampleEntries[0] as Mp4AudioSampleEntry;
			if (sampleEntry == null)
				throw new MediaException("Found unsupported video encoding in MP4 container.");

			return sampleEntry;
		}

		private MediaFrame GetNextMediaFrameInternal()
		{
			var nextMajorFormat = GetNextMajorFormat();
			switch (nextMajorFormat)
			{
				case MajorFormat.Audio:
					return GetAudioFrame();

				case MajorFormat.Video:
					return GetVideoFrame();

				case MajorFormat.EndOfStream:
					return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile);

				default:
					throw new MediaException(string.Format("Unexpected MajorFormat: {0}", nextMajorFormat));
			}
		}

		private MediaFrame GetVideoFrame()
		{
			var initialDecodingTime = videoSampleInformationReader.GetDecodingTime(videoSampleIndex);
			// The presentation time is the sample's decoding time plus its composition offset.
			var presentationTime = videoSampleInformationReader.AddTimeOffsetToDecodingTime(videoSampleIndex, initialDecodingTime);

			videoSampleInformationReader.PreviousDecodingTime = initialDecodingTime;

			var result = new MediaFrame(MajorFormat.Video, videoSampleInformationReader.IsSyncPoint(videoSampleIndex), false, presentationTime, videoSampleInformationReader.GetMediaFrameDataSpan(videoSampleIndex));
			++videoSampleIndex;

			return result;
		}

		private MediaFrame GetAudioFrame()
		{
			// Audio frames use their decoding time as their presentation time, and each one is
			// marked as a sync point.
			var presentationTime = audioSampleInformationReader.GetDecodingTime(audioSampleIndex);
			audioSampleInformationReader.PreviousDecodingTime = presentationTime;

			var result = new MediaFrame(MajorFormat.Audio, true, false, presentationTime, audioSampleInformationReader.GetMediaFrameDataSpan(audioSampleIndex));
			++audioSampleIndex;

			return result;
		}

		private MajorFormat GetNextMajorFormat()
		{
			// While both streams have samples left, timing picks the next one; once one stream
			// runs out, the other continues alone, and when both are used up an end-of-stream
			// frame is returned.
			if (videoSampleIndex < videoSampleCount)
			{
				if (audioSampleIndex < audioSampleCount)
					return GetEarliestMajorFormat();

				return MajorFormat.Video;
			}

			if (audioSampleIndex < audioSampleCount)
				return MajorFormat.Audio;

			return MajorFormat.EndOfStream;
		}

		private void SubtractTrailingBFramesFromVideoSampleCount()
		{
			// For example, if 10 video samples end in two B-frames at indices 8 and 9, the count
			// drops to 8. This keeps the last counted sample from being a B-frame, so the skip
			// loop in GetEarliestMajorFormat stops within the counted range.
			while (videoSampleCount > 0 && videoSampleInformationReader.IsBFrame(videoSampleCount - 1))
				--videoSampleCount;
		}

		private MajorFormat GetEarliestMajorFormat()
		{
			var audioDecodingTime = audioSampleInformationReader.GetDecodingTime(audioSampleIndex);
			var videoDecodingTime = videoSampleInformationReader.GetDecodingTime(videoSampleIndex);

			// B-frames at the current video index are skipped and never returned while audio
			// samples remain. The reader's previous decoding time is moved along with each skipped
			// sample.
			while (videoSampleInformationReader.IsBFrame(videoSampleIndex))
			{
				videoSampleInformationReader.PreviousDecodingTime = videoDecodingTime;
				++videoSampleIndex;
				videoDecodingTime = videoSampleInformationReader.GetDecodingTime(videoSampleIndex);
			}

			var presentationTime = videoSampleInformationReader.AddTimeOffsetToDecodingTime(videoSampleIndex, videoDecodingTime);
			// If the video presentation time equals the audio decoding time, video is chosen. For
			// example, video at 3000 and audio at 3000 picks video, while video at 3001 picks
			// audio.
			return presentationTime > audioDecodingTime ? MajorFormat.Audio : MajorFormat.Video;
		}

		private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
		private readonly ProvideExactDataSpan provideData;
		private readonly MovieBox movieBox;
		private readonly MediaDataBox mediaDataBox;
		/// <summary>
		/// Both readers are created in Initialize and stay null until the first call to
		/// GetNextMediaFrame.
		/// </summary>
		private H26xSampleInformationReader videoSampleInformationReader;
		private SampleInformationReader audioSampleInformationReader;

		/// <summary>
		/// After Initialize, this count no longer includes any trailing B-frames.
		/// </summary>
		private int videoSampleCount;
		private int audioSampleCount;
		private bool hasSound;
		private bool hasSentMediaType;
		private int videoSampleIndex;
		private int audioSampleIndex;
	}
}
