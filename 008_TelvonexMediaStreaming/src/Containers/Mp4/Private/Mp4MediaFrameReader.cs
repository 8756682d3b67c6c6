/*
 * Turns a parsed MP4 movie into a sequence of media frames: one media-type frame first, then video
 * and audio samples interleaved by time, then end-of-stream frames. The first GetNextMediaFrame
 * call runs Initialize, which builds one sample-information reader per track and records the
 * sample counts. Each later call picks a track through GetNextMajorFormat and advances that
 * track's sample index. Sample bytes come from the media data box or from the data provider passed
 * in. All progress lives in the index and flag fields, which are updated without locking.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Containers.Mp4.Private.H264;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    internal class Mp4MediaFrameReader
    {
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly ProvideExactDataSpan provideData;
        private readonly MovieBox movieBox;
        private readonly MediaDataBox mediaDataBox;

        private H26xSampleInformationReader videoSampleInformationReader;
        private SampleInformationReader audioSampleInformationReader;
        
        /// <summary>
        /// Set in Initialize from each track's reader. Without an audio track, audioSampleCount
        /// stays zero and no audio frames are produced.
        /// </summary>
        private int videoSampleCount;
        private int audioSampleCount;
        /// <summary>
        /// True only when the audio decoder info reports a non-zero channel count; it decides
        /// whether an audio media type is emitted.
        /// </summary>
        private bool hasSound;
        private bool hasSentMediaType;

        // The order of the samples (frames) which will be returned from the method 'ReadNextMediaFrame'
        private int videoSampleIndex;
        private int audioSampleIndex;

        public Mp4MediaFrameReader(MovieBox movieBox, MediaDataBox mediaDataBox, ITelvonexMediaTypeService telvonexMediaTypeService, ProvideExactDataSpan provideData)
        {
            Parameter.RequiresNotNull(movieBox, nameof(movieBox));
            Parameter.RequiresNotNull(telvonexMediaTypeService, nameof(telvonexMediaTypeService));
            // Sample bytes need a source, so the media data box, the provider or both must be
            // given.
            Parameter.Requires(mediaDataBox != null || provideData != null);

            this.movieBox = movieBox;
            this.mediaDataBox = mediaDataBox;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.provideData = provideData;
        }

        /// <summary>
        /// Read the next sample (frame). The first call returns the media types; after that video/audio samples are returned in decoding order.
        /// </summary>
        public MediaFrame GetNextMediaFrame()
        {
            // The media-type frame must come first, because Initialize creates the readers that
            // every later frame depends on.
            if (!hasSentMediaType)
            {
                Initialize();
                List<TelvonexMediaType> telvonexMediaTypes = new List<TelvonexMediaType>();
                telvonexMediaTypes.Add(GetVideoMediaType());
                if (hasSound)
                {
                    telvonexMediaTypes.Add(GetAudioMediaType());
                }

                hasSentMediaType = true;
                return telvonexMediaTypeService.CreateMediaTypeFrame(telvonexMediaTypes);
            }
            else
            {
                return GetNextMediaFrameInternal();
            }
        }

        private void Initialize()
        {
            var hasVideoTrack = false;
            videoSampleIndex = 0;

            // Every track must be video or sound, and any other handler type throws. If a kind
            // appears more than once, the later track's reader and count replace the earlier ones.
            foreach (TrackBox track in movieBox.TrackBoxes)
            {
                var mediaBox = track.MediaBox;

                switch (mediaBox.HandlerReferenceBox.HandlerType)
                {
                    case HandlerType.Video :
                        videoSampleInformationReader = new H26xSampleInformationReader(mediaBox, mediaDataBox, provideData);
                        videoSampleCount = videoSampleInformationReader.GetSampleCount();
                        hasVideoTrack = true;
                        break;
                    case HandlerType.Sound :
                        audioSampleInformationReader = new SampleInformationReader(mediaBox, mediaDataBox, provideData);
                        audioSampleCount = audioSampleInformationReader.GetSampleCount();

                        // The audio sample entry is looked up again through
                        // GetMp4AudioSampleEntry, which takes the first sound track. Its decoder
                        // info is cast to the MP4 audio type, so a non-null decoder info of
                        // another type throws InvalidCastException.
                        var mp4AudioSampleEntry = GetMp4AudioSampleEntry();
                        var decoderSpecificInfo = (Mp4AudioDecoderSpecificInfo)mp4AudioSampleEntry.ElementaryStreamDescriptorBox.ESDescriptor.DecoderConfigDescriptor.DecoderSpecificInfo;
                        hasSound = ChannelConfigurationHelper.GetNumberOfChannels(decoderSpecificInfo.ChannelConfiguration) != 0;
                        break;
                    default :
                        throw new GeneralMediaException($"Unexpected Track type: {mediaBox.HandlerReferenceBox.HandlerType}");
                }
            }

            // Video is required, so an audio-only movie is rejected.
            if (!hasVideoTrack)
            {
                throw new GeneralMediaException("No video track in movie box");
            }
        }

        private TelvonexMediaType GetVideoMediaType()
        {
            var avcDecoderConfigurationRecord = GetAvcSampleEntry().AvcConfigurationBox.AvcDecoderConfigurationRecord;
            // Sequence parameter sets come first and picture parameter sets follow, all passed
            // together as one list.
            var parameterSets = avcDecoderConfigurationRecord.SequenceParameterSets.Concat(avcDecoderConfigurationRecord.PictureParameterSets).ToList();

            var telvonexMediaType = telvonexMediaTypeService.CreateH264VideoType(
                frameRate : null,
                dirShowMediaSubType: DirectShowMediaSubtype.H264,
                aspectRatio: null,
                sps: parameterSets);

            return telvonexMediaType;
        }

        private TelvonexMediaType GetAudioMediaType()
        {
            var audioSampleEntry = GetMp4AudioSampleEntry();
            var decoderSpecificInfo = (Mp4AudioDecoderSpecificInfo)audioSampleEntry.ElementaryStreamDescriptorBox.ESDescriptor.DecoderConfigDescriptor.DecoderSpecificInfo;
            var numberOfChannels = ChannelConfigurationHelper.GetNumberOfChannels(decoderSpecificInfo.ChannelConfiguration);
            // Keeps the upper 16 bits of the sample-rate field: 0xAC440000 >> 16 gives 0xAC44,
            // which is 44100.
            var sampleRate = audioSampleEntry.SampleRate >> 16;
            var samplingFrequencyIndex = SamplingFrequencyIndexHelper.ToInt(decoderSpecificInfo.SamplingFrequencyIndex);
            return telvonexMediaTypeService.CreateAacAudioType(numberOfChannels, sampleRate, samplingFrequencyIndex);
        }

        private AvcSampleEntry GetAvcSampleEntry()
        {
            var trackBox = movieBox.TrackBoxes.First(t => t.MediaBox.HandlerReferenceBox.HandlerType == HandlerType.Video);
            // Only the first sample entry of the first video track is examined, and anything other
            // than an AVC entry throws.
            var avcSampleEntry = trackBox.MediaBox.MediaInformationBox.SampleTableBox.SampleDescriptionBox.SampleEntries[0] as AvcSampleEntry;
            if (avcSampleEntry == null)
            {
                throw new GeneralMediaException("Found unsupported video encoding in MP4 container.");
            }

            return avcSampleEntry;
        }

        private Mp4AudioSampleEntry GetMp4AudioSampleEntry()
        {
            var audioTrackBox = movieBox.TrackBoxes.FirstOrDefault(t => t.MediaBox.HandlerReferenceBox.HandlerType == HandlerType.Sound);
            if (audioTrackBox == null)
            {
                throw new GeneralMediaException("No audio track box found");
            }

            // As with video, only the first sample entry of the first sound track is examined.
            var mp4AudioSampleEntry = audioTrackBox.MediaBox.MediaInformationBox.SampleTableBox.SampleDescriptionBox.SampleEntries[0] as Mp4AudioSampleEntry;
            if (mp4AudioSampleEntry == null)
            {
                throw new GeneralMediaException("Found unsupported video encoding in MP4 container.");
            }

            return mp4AudioSampleEntry;
        }

        /// <summary>
        /// Once both tracks are exhausted, every further call yields another end-of-stream frame
        /// because the indexes stop advancing.
        /// </summary>
        private MediaFrame GetNextMediaFrameInternal()
        {
            var earliestMajorFormat = GetNextMajorFormat();
            switch (earliestMajorFormat)
            {
                case MajorFormat.Video:
                    return GetVideoFrame();
                case MajorFormat.Audio:
                    return GetAudioFrame();
                case MajorFormat.EndOfStream:
                    return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile);
                default:
                    throw new GeneralMediaException($"Unexpected MajorFormat: {earliestMajorFormat}");
            }
        }

        private MediaFrame GetVideoFrame()
        {
            var decodingTime = videoSampleInformationReader.GetDecodingTime(videoSampleIndex);
            // The frame carries the presentation time, which is the decoding time plus this
            // sample's time offset. The decoding time is stored on the reader only after both
            // times have been computed.
            var PresentationTime = videoSampleInformationReader.AddTimeOffsetToDecodingTime(videoSampleIndex, decodingTime);
            videoSampleInformationReader.PreviousDecodingTime = decodingTime;

            // The sample's sync-point flag decides the frame type.
            var frameType = FrameTypeService.GetFrameType(videoSampleInformationReader.IsSyncPoint(videoSampleIndex));

            var frame = new MediaFrame(MajorFormat.Video, frameType, endOfStream: false, PresentationTime, videoSampleInformationReader.GetMediaFrameDataSpan(videoSampleIndex));
            videoSampleIndex++;
            return frame;
        }

        private MediaFrame GetAudioFrame()
        {
            var decodingTime = audioSampleInformationReader.GetDecodingTime(audioSampleIndex);
            audioSampleInformationReader.PreviousDecodingTime = decodingTime;
          

            // Audio frames are always marked as key frames and stamped with their decoding time,
            // with no offset added.
            var frame = new MediaFrame(MajorFormat.Audio, FrameType.KeyFrame, endOfStream: false, decodingTime, audioSampleInformationReader.GetMediaFrameDataSpan(audioSampleIndex));
            audioSampleIndex++;
            return frame;
        }

        private MajorFormat GetNextMajorFormat()
        {
            // While video remains, audio is compared against it only if audio samples are also
            // left. Once video is exhausted, the remaining audio samples are returned in order.
            if (videoSampleIndex < videoSampleCount)
            {
                // Do we have unread audio frames
                if (audioSampleIndex < audioSampleCount)
                {
                    return GetEarliestMajorFormat();
                }

                // No audio samples left
                return MajorFormat.Video;
            }

            // No video frames left
            if (audioSampleIndex < audioSampleCount)
            {
                return MajorFormat.Audio;
            }

            // No frames left, end the stream
            return MajorFormat.EndOfStream;
        }

        /// <summary>
        /// Return the earliest MajorFormat based on DecodingTime
        /// </summary>
        private MajorFormat GetEarliestMajorFormat()
        {
            var nextMajorFormat = MajorFormat.Video;

            var decodingAudioTime = audioSampleInformationReader.GetDecodingTime(audioSampleIndex);
            var decodingVideoTime = videoSampleInformationReader.GetDecodingTime(videoSampleIndex);
            
            var presentationVideoTime = videoSampleInformationReader.AddTimeOffsetToDecodingTime(videoSampleIndex, decodingVideoTime);
            // Compares the video sample's presentation time with the audio sample's decoding time.
            // Audio goes first only when it is strictly earlier, so ties favour video. Example:
            // audio at 1000 and video decoding at 900 with an offset of 200 gives 1100, so audio
            // is returned.
            if (presentationVideoTime > decodingAudioTime)
            {
                nextMajorFormat = MajorFormat.Audio;
            }

            return nextMajorFormat;
        }
    }
}
