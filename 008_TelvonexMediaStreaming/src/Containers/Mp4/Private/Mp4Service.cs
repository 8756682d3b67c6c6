/*
 * Builds the ISO base media boxes that describe an MP4 stream: the file type box, the movie box
 * with its tracks, and the per-codec sample entries inside them. The video codec chooses the
 * sample entry, and AAC-style audio settings become an elementary stream descriptor. Each sample
 * entry goes into a one-entry sample table, which GetMediaTrackBox wraps with media header,
 * handler and data reference boxes and pairs with a track header. The movie-box overload that
 * takes codec information also adds a movie extends box, giving each track default sample values
 * keyed by the same track id as its track box. Durations are converted from TimeSpan to track
 * time-scale units through ScaleTime.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.Codecs.Av1;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.Codecs.Mpeg4;
using Telvonex.MediaStreaming.Containers.Mp4.Private.Av1;
using Telvonex.MediaStreaming.Containers.Mp4.Private.H264;
using Telvonex.MediaStreaming.Containers.Mp4.Private.H265;
using Telvonex.MediaStreaming.MediaExceptions;
using AvcConfigurationBox = Telvonex.MediaStreaming.Containers.Mp4.Private.H264.AvcConfigurationBox;
using AvcSampleEntry = Telvonex.MediaStreaming.Containers.Mp4.Private.H264.AvcSampleEntry;
using HevcConfigurationBox = Telvonex.MediaStreaming.Containers.Mp4.Private.H265.HevcConfigurationBox;
using HevcSampleEntry = Telvonex.MediaStreaming.Containers.Mp4.Private.H265.HevcSampleEntry;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    ///     Implements the <see cref="IMp4Service" />
    /// </summary>
    internal class Mp4Service : IMp4Service
    {
        /// <summary>
        /// Written as the last of the compatible brands in CreateFileTypeBox.
        /// </summary>
        private const Brand DashBrand = (Brand) 0x64617368;
        private const string VideoHandlerName = "VideoHandler";
        private const string AudioHandlerName = "AudioHandler";

        /// <inheritdoc />
        public MovieBox CreateMovieBox(IReadOnlyList<TrackBox> tracks, uint timeScale, uint duration)
        {
            // With a null extends box the movie has no mvex child, so the caller's tracks must
            // carry all sample information in their own sample tables.
            MovieExtendsBox? mvexBox = null;
            return new MovieBox(new MovieHeaderBox(0, 0, timeScale, duration, 0x2), mvexBox, tracks);
        }

        /// <inheritdoc />
        public MovieBox CreateMovieBox(VideoInformation videoInformation,
                                       uint videoTrackId,
                                       uint videoTimeScale,
                                       uint defaultSampleDuration,
                                       NalUnitPrefixFormat nalUnitPrefixFormat,
                                       AudioInformation? audioInformation = null,
                                       uint audioTrackId = 0)
        {
            // The movie header uses the video time scale and a duration of 0; no real total length
            // is known when only stream settings are supplied.
            var movieHeaderBox = new MovieHeaderBox(0, 0, videoTimeScale, 0, 0x2);
            // Default sample description index 1 matches the single sample entry that
            // GetVideoTrackBox places in the track's sample table.
            var trackExtendsBoxes = new List<TrackExtendsBox>
            {
                new(
                    videoTrackId,
                    sampleDescriptionIndex: 1,
                    defaultSampleDuration,
                    defaultSampleSize: 0,
                    SampleFlags.None)
            };

            var trackBox = GetVideoTrackBox(
                videoTrackId,
                videoInformation,
                videoTimeScale,
                nalUnitPrefixFormat);

            var trackBoxes = new List<TrackBox>
            {
                trackBox
            };

            // Audio is optional. When present, the same audioTrackId is used for the track box and
            // its extends entry, so both refer to one track.
            if (audioInformation != null)
            {
                var audioTrack = GetAudioTrackBox(audioInformation, audioTrackId);
                trackBoxes.Add(audioTrack);
                // Audio defaults are all zero except the description index, so sample durations
                // and sizes must come from elsewhere.
                trackExtendsBoxes.Add(new TrackExtendsBox(audioTrackId, 1, 0, 0, SampleFlags.None));
            }

            var mvexBox = new MovieExtendsBox(trackExtendsBoxes);
            return new MovieBox(movieHeaderBox, mvexBox, trackBoxes);
        }

        /// <inheritdoc />
        public BaseBox CreateFileTypeBox()
        {
            return new FileTypeBox(Brand.IsoBaseMediaFileV1, 1, Brand.IsoBaseMediaFileV1, Brand.IsoBaseMediaFileV5, DashBrand);
        }

        /// <inheritdoc />
        public SampleEntry GetVideoSampleEntry(VideoInformation videoInformation, NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            // Each case returns from the method, so reaching the throw below means the encoding
            // has no handler here.
            switch (videoInformation.VideoEncoding)
            {
                case VideoEncoding.H264:
                    return GetAvcSampleEntry(videoInformation, nalUnitPrefixFormat);

                case VideoEncoding.H265:
                    return GetHevcSampleEntry(videoInformation, nalUnitPrefixFormat);

                case VideoEncoding.Mjpeg:
                    return GetMjpegMp4VisualSampleEntry(videoInformation);

                case VideoEncoding.Mpeg4:
                    return GetMpeg4Part2Mp4VisualSampleEntry(videoInformation);

                case VideoEncoding.Av1:
                    return GetAv1SampleEntry(videoInformation);
            }

            throw Asserter.FailException("Unsupported video encoding {0}", videoInformation.VideoEncoding);
        }

        /// <inheritdoc />
        public SampleEntry GetAudioSampleEntry(AudioInformation audioInformation, uint trackId)
        {
            // Bitrate divided by sample frequency, truncated to a whole number; for example,
            // 128000 / 48000 gives 2.
            var frameSize = (ushort) (audioInformation.Bitrate / audioInformation.SampleFrequency);
            // The channel count is used directly as the enum value, so 2 channels becomes the
            // configuration numbered 2.
            var channelConfiguration = (ChannelConfiguration) audioInformation.Channels;
            // Throws GeneralMediaException for any frequency outside the fixed table.
            var samplingFrequencyIndex = GetSamplingFrequencyIndex(audioInformation);
            var decoderSpecificInfo = new Mp4AudioDecoderSpecificInfo(samplingFrequencyIndex, channelConfiguration);
            var decoderConfigDescriptor = new DecoderConfigDescriptor(
                ObjectTypeIndication.Mp4Audio,
                StreamType.AudioStream,
                6144, //Buffer size in bytes
                decoderSpecificInfo);

            // The ES id is the track id cut to 16 bits, so track ids above 65535 lose their high
            // bits.
            var elementaryStreamDescriptorBox = new ElementaryStreamDescriptorBox(
                new ESDescriptor((ushort) trackId, decoderConfigDescriptor));

            // The sample rate is stored as 16.16 fixed point; 48000 becomes 48000 << 16.
            return new Mp4AudioSampleEntry(
                dataReferenceIndex: 1,
                (ushort) audioInformation.Channels,
                frameSize,
                GetFixedPoint16Dot16(audioInformation.SampleFrequency),
                esds: elementaryStreamDescriptorBox);
        }

        /// <inheritdoc />
        public TrackBox GetVideoTrackBox(uint trackId, VideoInformation videoInformation, SampleTableBox sampleTableBox, uint timeScale, TimeSpan duration, NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            // The same scaled duration is computed again in GetMediaTrackBox for the media header,
            // so track and media durations agree.
            var durationForTimeScale = (uint)ScaleTime(duration, timeScale);
            var trackHeader = new TrackHeaderBox(
                0x7,
                0,
                0,
                trackId,
                durationForTimeScale,
                0,
                matrix: null,
                GetFixedPoint16Dot16(videoInformation.Resolution.Width),
                GetFixedPoint16Dot16(videoInformation.Resolution.Height));

            return GetMediaTrackBox(sampleTableBox, timeScale, duration, HandlerType.Video, VideoHandlerName, new VideoMediaHeaderBox(), trackHeader);
        }

        /// <inheritdoc />
        public TrackBox GetAudioTrackBox(uint trackId, SampleTableBox sampleTableBox, uint timeScale, TimeSpan duration)
        {
            var durationForTimeScale = (uint)ScaleTime(duration, timeScale);
            // Unlike the video header, this one passes a nonzero value in the sixth position and
            // zero width and height.
            var trackHeader = new TrackHeaderBox(
                0x7,
                0,
                0,
                trackId,
                durationForTimeScale,
                0x0100,
                null,
                0,
                0);

            return GetMediaTrackBox(sampleTableBox, timeScale, duration, HandlerType.Sound, AudioHandlerName, new SoundMediaHeaderBox(), trackHeader);
        }

        /// <summary>
        ///     Returns a scaled timestamp that translates to the requested time scale
        /// </summary>
        public static long ScaleTime(TimeSpan offset, uint timeScale)
        {
            // In seconds (1Ticks is a ten millionth of a second)
            return (long)Math.Round((offset.Ticks / (double)10000000) * timeScale);
        }

        /// <summary>
        /// Builds a zero-duration audio track from stream settings alone. The time scale is fixed
        /// at 16000 whatever the sample frequency.
        /// </summary>
        private TrackBox GetAudioTrackBox(AudioInformation audioInformation, uint trackId)
        {
            var sampleEntry = GetAudioSampleEntry(audioInformation, trackId);

            var sampleTableBox = SampleTableBoxFactory.CreateSampleTableBox(new[] { sampleEntry });
            return GetAudioTrackBox(trackId, sampleTableBox, timeScale: 16000, TimeSpan.Zero);
        }

        /// <summary>
        /// Zero-duration counterpart for video, used by the extends-box overload of CreateMovieBox;
        /// the time scale comes from the caller.
        /// </summary>
        private TrackBox GetVideoTrackBox(
            uint trackId,
            VideoInformation videoInformation,
            uint videoTimeScale,
            NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            var sampleEntry = GetVideoSampleEntry(videoInformation, nalUnitPrefixFormat);
            var sampleTableBox = SampleTableBoxFactory.CreateSampleTableBox(new[] { sampleEntry });

            return GetVideoTrackBox(trackId, videoInformation, sampleTableBox, videoTimeScale, TimeSpan.Zero, nalUnitPrefixFormat);
        }

        /// <summary>
        /// Only these exact values are accepted. A near value such as 44000 is not rounded to a
        /// neighbour and falls through to the exception.
        /// </summary>
        private static SamplingFrequencyIndex GetSamplingFrequencyIndex(AudioInformation audioInformation)
        {
            switch (audioInformation.SampleFrequency)
            {
                case 7350:
                    return SamplingFrequencyIndex.Hz7350;

                case 8000:
                    return SamplingFrequencyIndex.Hz8000;

                case 11025:
                    return SamplingFrequencyIndex.Hz11025;

                case 12000:
                    return SamplingFrequencyIndex.Hz12000;

                case 16000:
                    return SamplingFrequencyIndex.Hz16000;

                case 22050:
                    return SamplingFrequencyIndex.Hz22050;

                case 24000:
                    return SamplingFrequencyIndex.Hz24000;

                case 32000:
                    return SamplingFrequencyIndex.Hz32000;

                case 44100:
                    return SamplingFrequencyIndex.Hz44100;

                case 48000:
                    return SamplingFrequencyIndex.Hz48000;

                case 64000:
                    return SamplingFrequencyIndex.Hz64000;

                case 88200:
                    return SamplingFrequencyIndex.Hz88200;

                case 96000:
                    return SamplingFrequencyIndex.Hz96000;
            }

            throw new GeneralMediaException($"Unknown sampling frequency: {audioInformation.SampleFrequency}");
        }

        private static TrackBox GetMediaTrackBox(
            SampleTableBox sampleTableBox,
            uint timeScale,
            TimeSpan duration,
            HandlerType handlerType,
            string handlerName,
            GenericMediaHeaderBox genericMediaHeaderBox,
            TrackHeaderBox trackheader)
        {
            // The single data entry is what the dataReferenceIndex of 1, used by every sample
            // entry in this class, refers to.
            var dataInformationBox = new DataInformationBox(new DataReferenceBox(new[]
            {
                new DataEntryUrlBox(1, null)
            }));

            var mediaInformationBox = new MediaInformationBox(
                dataInformationBox,
                sampleTableBox, genericMediaHeaderBox);

            // The same conversion as in the public track builders, so media and track header
            // durations match for the same inputs.
            var durationForTimeScale = (uint)ScaleTime(duration, timeScale);
            var mediaHeaderBox = new MediaHeaderBox(0, 0, timeScale, durationForTimeScale);
            var handlerReferenceBox = new HandlerReferenceBox(handlerType, handlerName);
            var mediaBox = new MediaBox(
                mediaHeaderBox,
                handlerReferenceBox,
                mediaInformationBox);

            return new TrackBox(trackheader, mediaBox);
        }

        /// <summary>
        /// MJPEG carries no decoder-specific info and no buffer size, only the object type and
        /// stream type.
        /// </summary>
        private static Mp4VisualSampleEntry GetMjpegMp4VisualSampleEntry(VideoInformation videoInformation)
        {
            var decoderConfigDescriptor = new DecoderConfigDescriptor(
            ObjectTypeIndication.JpegVideo,
            StreamType.VisualStream,
            bufferSizeDB: 0,
            decoderSpecificInfo: null);

            return GetMp4VisualSampleEntry(videoInformation, decoderConfigDescriptor);
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the configuration data is not
        /// Mpeg4ConfigurationData; its raw bytes become the decoder-specific info.
        /// </summary>
        private static Mp4VisualSampleEntry GetMpeg4Part2Mp4VisualSampleEntry(VideoInformation videoInformation)
        {
            var decoderConfigDescriptor = new DecoderConfigDescriptor(
            ObjectTypeIndication.Mp4Video,
            StreamType.VisualStream,
            bufferSizeDB: 0,
            decoderSpecificInfo: new Mp4VisualDecoderSpecificInfo(((Mpeg4ConfigurationData) videoInformation.ConfigurationData).Data));

            return GetMp4VisualSampleEntry(videoInformation, decoderConfigDescriptor);
        }

        private static Mp4VisualSampleEntry GetMp4VisualSampleEntry(VideoInformation videoInformation, DecoderConfigDescriptor decoderConfigDescriptor)
        {
            // The ES id here is always 1, unlike the audio descriptor, which uses the track id.
            var elementaryStreamDescriptorBox = new ElementaryStreamDescriptorBox(
                new ESDescriptor(1, decoderConfigDescriptor));

            var sampleEntry = new Mp4VisualSampleEntry(
                    dataReferenceIndex: 1,
                    (ushort) videoInformation.Resolution.Width,
                    (ushort) videoInformation.Resolution.Height,
                    esds: elementaryStreamDescriptorBox);

            return sampleEntry;
        }

        private static AvcSampleEntry GetAvcSampleEntry(VideoInformation videoInformation, NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            // The cast throws InvalidCastException unless the H.264 encoding is paired with
            // H264ConfigurationData.
            var h264ConfigurationData = (H264ConfigurationData) videoInformation.ConfigurationData;
            // Profile compatibility is always written as 0x00, and ProfileIdc is narrowed to a
            // byte.
            var configurationBox = new AvcConfigurationBox(
                new AvcDecoderConfigurationRecord(
                    (byte) h264ConfigurationData.ProfileIdc,
                    profileCompatibility: 0x00,
                    h264ConfigurationData.LevelIdc,
                    h264ConfigurationData.ChromaFormatIdc,
                    h264ConfigurationData.BitDepthLumaMinus8,
                    h264ConfigurationData.BitDepthChromaMinus8,
                    nalUnitPrefixFormat,
                    h264ConfigurationData.SequenceParameterSets,
                    h264ConfigurationData.PictureParameterSets));

            var sampleEntry = new AvcSampleEntry(
                dataReferenceIndex: 1,
                width: (ushort) videoInformation.Resolution.Width,
                height: (ushort) videoInformation.Resolution.Height,
                configurationBox: configurationBox);

            return sampleEntry;
        }

        private static HevcSampleEntry GetHevcSampleEntry(VideoInformation videoInformation, NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            // The parameter sets arrive as one mixed collection and are split below by NAL unit
            // type into VPS, SPS and PPS lists.
            var h265ConfigurationData = (H265ConfigurationData) videoInformation.ConfigurationData;
            var parameterSets = h265ConfigurationData.ParameterSets;
            var hevcConfigurationBox = new HevcConfigurationBox(
                new HevcDecoderConfigurationRecord(
                    h265ConfigurationData.GeneralTierFlag,
                    h265ConfigurationData.ProfileIdc,
                    h265ConfigurationData.GeneralProfileCompatibilityFlags,
                    h265ConfigurationData.LevelIdc,
                    h265ConfigurationData.MinSpatialSegmentationIdc,
                    h265ConfigurationData.ChromaFormatIdc,
                    h265ConfigurationData.BitDepthLumaMinus8,
                    h265ConfigurationData.BitDepthChromaMinus8,
                    nalUnitPrefixFormat,
                    H265NalUnitUtility.GetNalUnitsByType(parameterSets, H265NalUnitType.VideoParameterSet),
                    H265NalUnitUtility.GetNalUnitsByType(parameterSets, H265NalUnitType.SequenceParameterSet),
                    H265NalUnitUtility.GetNalUnitsByType(parameterSets, H265NalUnitType.PictureParameterSet)));

            var sampleEntry = new HevcSampleEntry(
                dataReferenceIndex: 1,
                width: (ushort) videoInformation.Resolution.Width,
                height: (ushort) videoInformation.Resolution.Height,
                configurationBox: hevcConfigurationBox);

            return sampleEntry;
        }

        private static Av1SampleEntry GetAv1SampleEntry(VideoInformation videoInformation)
        {
            // The AV1 configuration record is built from the codec-private bytes; the cast throws
            // InvalidCastException for other configuration types.
            var av1CodecConfigurationBox = new Av1CodecConfigurationBox(
                new Av1CodecConfigurationRecord(((Av1ConfigurationData) videoInformation.ConfigurationData).CodecPrivate));

            var sampleEntry = new Av1SampleEntry(
                dataReferenceIndex: 1,
                width: (ushort) videoInformation.Resolution.Width,
                height: (ushort) videoInformation.Resolution.Height,
                configurationBox: av1CodecConfigurationBox);

            return sampleEntry;
        }

        /// <summary>
        /// Converts an integer to 16.16 fixed point by moving it into the upper 16 bits; inputs are
        /// expected to fit in 16 bits, as higher bits are shifted out of the uint.
        /// </summary>
        private static uint GetFixedPoint16Dot16(uint value)
        {
            return value << 16;
        }
    }
}
