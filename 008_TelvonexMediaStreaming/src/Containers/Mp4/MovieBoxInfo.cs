/*
 * Bundles a parsed movie box with its video and audio track boxes and the video type conversion
 * information, and derives the list of media types for the stream. The video type always comes
 * first; an AAC audio type built from the audio track's decoder-specific info is appended and
 * logged only when an audio track exists.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class MovieBoxInfo
    {
        public MovieBoxInfo(
            TrackBox videoTrackBox,
            TrackBox audioTrackBox,
            VideoTypeConversionInformation videoTypeConversionInformation,
            MovieBox movieBox)
        {
            VideoTrackBox = videoTrackBox;
            AudioTrackBox = audioTrackBox;
            VideoTypeConversionInformation = videoTypeConversionInformation;
            MovieBox = movieBox;
        }

        public MovieBox MovieBox { get; }

        public TrackBox VideoTrackBox { get; }

        public TrackBox AudioTrackBox { get; }

        public VideoTypeConversionInformation VideoTypeConversionInformation { get; }

        public List<TelvonexMediaType> GetTelvonexMediaTypes()
        {
            var mediaTypes = new List<TelvonexMediaType> { this.VideoTypeConversionInformation.TelvonexMediaType };

            TelvonexMediaType audio = TryGetAudioMediaType(this.AudioTrackBox);
            if (audio != null)
            {
                mediaTypes.Add(audio);

                Log.Info(AudioMediaTypeService.GetAudioInformation(audio));
            }

            return mediaTypes;
        }

        private static TelvonexMediaType TryGetAudioMediaType(TrackBox audioTrackBox)
        {
            Mp4AudioSampleEntry sampleEntry = TryGetMp4AudioSampleEntry(audioTrackBox);

            if (sampleEntry == null)
            {
                return null;
            }

            // The cast requires the decoder config to carry MPEG-4 audio decoder-specific info;
            // its channel configuration and sampling frequency index become a channel count and a
            // rate.
            var info = (Mp4AudioDecoderSpecificInfo)sampleEntry.ElementaryStreamDescriptorBox.ESDescriptor.DecoderConfigDescriptor.DecoderSpecificInfo;

            return AudioMediaTypeService.CreateAacAudioType(
                ChannelConfigurationHelper.GetNumberOfChannels(info.ChannelConfiguration), SamplingFrequencyIndexHelper.ToInt(info.SamplingFrequencyIndex));
        }

        private static Mp4AudioSampleEntry TryGetMp4AudioSampleEntry(TrackBox audioTrackBox)
        {
            // A missing audio track is not an error: it yields null and the list then holds only
            // the video type.
            if (audioTrackBox == null)
            {
                return null;
            }

            // Only the first sample entry is examined; an empty entry list and a first entry of
            // another type both end in the exception below.
            var sampleEntry = audioTrackBox.MediaBox.MediaInformationBox.SampleTableBox.SampleDescriptionBox.SampleEntries
                       .FirstOrDefault() as Mp4AudioSampleEntry;

            if (sampleEntry == null)
            {
                throw new MediaException("Found incorrect audio sample entry in MP4 container.");
            }

            return sampleEntry;
        }
    }
}
