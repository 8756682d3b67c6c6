/*
 * Bundles a parsed movie box with its chosen video and audio tracks and the video conversion
 * information, and turns them into a list of media types. The video type is always first. An AAC
 * audio type follows only when an audio track exists. That type is built from the channel
 * configuration and sampling frequency index in the track's decoder specific info.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Codecs.Aac;
using Telvonex.MediaStreaming.MediaExceptions;
using AudioMediaTypeService = Telvonex.MediaStreaming.Private.AudioMediaTypeService;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    internal class MovieBoxInfo
    {
        public MovieBoxInfo(TrackBox videoTrackBox, TrackBox audioTrackBox,
            VideoTypeConversionInformation videoTypeConversionInformation, MovieBox movieBox)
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

        /// <summary>
        /// The audio information is logged whenever an audio type is added.
        /// </summary>
        public List<TelvonexMediaType> GetTelvonexMediaTypes()
        {
            List<TelvonexMediaType> telvonexMediaTypes = new List<TelvonexMediaType>
            {
                VideoTypeConversionInformation.TelvonexMediaType
            };

            TelvonexMediaType audioMediaType = TryGetAudioMediaType(AudioTrackBox);
            if (audioMediaType != null)
            {
                telvonexMediaTypes.Add(audioMediaType);
                Log.Info(AudioMediaTypeService.GetAudioInformation(audioMediaType));
            }

            return telvonexMediaTypes;
        }

        /// <summary>
        /// Returns null only when there is no audio track. An audio track whose first entry is not
        /// an MP4 audio entry throws rather than being skipped.
        /// </summary>
        private static TelvonexMediaType TryGetAudioMediaType(TrackBox audioTrackBox)
        {
            Mp4AudioSampleEntry mp4AudioSampleEntry = TryGetMp4AudioSampleEntry(audioTrackBox);
            if (mp4AudioSampleEntry == null)
            {
                return null;
            }

            // The cast expects AAC decoder specific info; any other type throws
            // InvalidCastException.
            var aacDecoderConfig =
                (Mp4AudioDecoderSpecificInfo) mp4AudioSampleEntry.ElementaryStreamDescriptorBox.ESDescriptor
                    .DecoderConfigDescriptor.DecoderSpecificInfo;
            // The channel configuration is mapped to a channel count and the frequency index to an
            // integer sampling rate.
            return AudioMediaTypeService.CreateAacAudioType(
                ChannelConfigurationHelper.GetNumberOfChannels(aacDecoderConfig.ChannelConfiguration),
                SamplingFrequencyIndexHelper.ToInt(aacDecoderConfig.SamplingFrequencyIndex));
        }

        private static Mp4AudioSampleEntry TryGetMp4AudioSampleEntry(TrackBox audioTrackBox)
        {
            if (audioTrackBox == null)
            {
                return null;
            }

            if (!(audioTrackBox.MediaBox.MediaInformationBox.SampleTableBox.SampleDescriptionBox.SampleEntries
                    .FirstOrDefault() is Mp4AudioSampleEntry aacAudioSampleEntry))
            {
                throw new GeneralMediaException("Found incorrect audio sample entry in MP4 container.");
            }

            return aacAudioSampleEntry;
        }
    }
}
