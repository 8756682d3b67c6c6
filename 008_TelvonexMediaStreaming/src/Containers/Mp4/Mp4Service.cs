/*
 * Builds the ISO base media (MP4) box trees for streaming output: the file-type box, the movie box
 * with its track and movie-extends boxes, and the codec-specific sample entries for H.264, H.265,
 * MJPEG and MPEG-4 Part 2 video and AAC audio. It also rewrites each video frame's payload into
 * the NAL unit prefix format the output expects. The initialization path runs from CreateMovieBox
 * through the private track builders, which turn a sample entry into a sample table and pass it to
 * the public track builders, and from there into GetMediaTrackBox, which assembles the media,
 * handler and data-information boxes. The class holds no mutable state, only constants, so its
 * methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Codecs.Aac;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.Codecs.Mpeg4;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class Mp4Service : IMp4Service
    {
        /// <summary>
        /// Brand value given as a raw 32-bit code and cast into the Brand enum; it is used only as
        /// the third compatible brand in CreateFileTypeBox.
        /// </summary>
        const Brand DashBrand = (Brand)0x64617368;
        /// <summary>
        /// Handler names written into the handler reference box of video and sound tracks, paired
        /// with HandlerType.Video and HandlerType.Sound in GetMediaTrackBox.
        /// </summary>
        const string VideoHandlerName = "VideoHandler";
        const string AudioHandlerName = "AudioHandler";

        /// <summary>
        /// Builds a movie box around tracks the caller has already built, with a null movie-extends
        /// box, so the result describes a movie that is not fragmented. Creation and modification
        /// times are 0, and nextTrackId stays 2 whatever the number of tracks passed.
        /// </summary>
        public MovieBox CreateMovieBox(IReadOnlyList<TrackBox> tracks, uint timeScale, uint duration)
        {
            var movieHeader = new MovieHeaderBox(
                creationTime: 0,
                modificationTime: 0,
                timescale: timeScale,
                duration: duration,
                nextTrackId: 2);

            return new MovieBox(movieHeader, null, tracks);
        }

        /// <summary>
        /// Builds the movie box for fragmented output. The movie duration is 0 and the movie
        /// timescale is the video timescale. Each track gets a TrackExtendsBox that gives the
        /// defaults later fragments use, so the track ids passed here must match the ones used when
        /// fragments are written.
        /// </summary>
        public MovieBox CreateMovieBox(
            VideoInformation videoInformation,
            uint videoTrackId,
            uint videoTimeScale,
            uint defaultSampleDuration,
            NalUnitPrefixFormat nalUnitPrefixFormat,
            AudioInformation audioInformation,
            uint audioTrackId)
        {
            var movieHeader = new MovieHeaderBox(
                creationTime: 0,
                modificationTime: 0,
                timescale: videoTimeScale,
                duration: 0,
                nextTrackId: 2);

            // The video defaults carry defaultSampleDuration, so video fragments can leave out
            // per-sample durations; the audio entry added below passes 0 in that position instead.
            var trackExtendsBoxes = new List<TrackExtendsBox>
                {
                    new TrackExtendsBox(videoTrackId, 1, defaultSampleDuration, 0, SampleFlags.None)
                };

            // The video track is added first, so it always comes before the optional audio track
            // in the track list.
            var videoTrackBox = GetVideoTrackBox(
                videoTrackId,
                videoInformation,
                videoTimeScale,
                nalUnitPrefixFormat);

            var trackBoxes = new List<TrackBox> { videoTrackBox };

            // Audio is optional. When audioInformation is null, the movie has a single track and a
            // single TrackExtendsBox, and audioTrackId is not used.
            if (audioInformation != null)
            {
                trackBoxes.Add(GetAudioTrackBox(audioInformation, audioTrackId));
                trackExtendsBoxes.Add(new TrackExtendsBox(audioTrackId, 1, 0, 0, SampleFlags.None));
            }

            var movieExtends = new MovieExtendsBox(trackExtendsBoxes);

            return new MovieBox(movieHeader, movieExtends, trackBoxes);
        }

        /// <summary>
        /// The major brand is IsoBaseMediaFileV1 with minor version 1. The compatible list repeats
        /// the major brand and adds IsoBaseMediaFileV5 and DashBrand.
        /// </summary>
        public BaseBox CreateFileTypeBox()
        {
            return new FileTypeBox(
                Brand.IsoBaseMediaFileV1,
                minorVersion: 1,
                compatibleBrands: new[] { Brand.IsoBaseMediaFileV1, Brand.IsoBaseMediaFileV5, DashBrand });
        }

        /// <summary>
        /// H.264 and H.265 frames are split into NAL units, filtered, and prefixed again in the
        /// target format. Every other encoding, such as MJPEG or MPEG-4, returns the frame data
        /// unchanged, and both prefix formats are ignored.
        /// </summary>
        public DataSpan GetVideoSampleData(
            MediaFrame mediaFrame,
            VideoEncoding videoEncoding,
            NalUnitPrefixFormat sourceNalUnitPrefixFormat,
            NalUnitPrefixFormat targetNalUnitPrefixFormat)
        {
            switch (videoEncoding)
            {
                case VideoEncoding.H264:
                    return GetH264VideoSampleData(mediaFrame.Data, sourceNalUnitPrefixFormat, targetNalUnitPrefixFormat);
                case VideoEncoding.H265:
                    return GetH265VideoSampleData(mediaFrame.Data, sourceNalUnitPrefixFormat, targetNalUnitPrefixFormat);
                default:
                    return mediaFrame.Data;
            }
        }

        /// <summary>
        /// Picks the sample entry builder from the encoding. Each helper casts ConfigurationData to
        /// the type for its codec, so the configuration object must match VideoEncoding or the cast
        /// throws. Encodings not listed here fail through Asserter.FailException.
        /// </summary>
        public SampleEntry GetVideoSampleEntry(VideoInformation videoInformation, NalUnitPrefixFormat nalUnitPrefixFormat)
        {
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
                default:
                    throw Asserter.FailException("Unsupported video encoding {0}", videoInformation.VideoEncoding);
            }
        }

        /// <summary>
        /// Builds an AAC sample entry with an ES descriptor box. sampleSize is Bitrate divided by
        /// SampleFrequency with integer division; for example, 64000 at 16000 Hz gives 4. Channels
        /// is cast straight to ChannelConfiguration, so 2 channels gives configuration value 2.
        /// </summary>
        public SampleEntry GetAudioSampleEntry(AudioInformation audioInformation, uint trackId)
        {
            const ushort DataReferenceIndex = 1;
            const int BufferSizeDb = 6144;
            var sampleSize = (ushort)(audioInformation.Bitrate / audioInformation.SampleFrequency);
            var channelCount = (ushort)audioInformation.Channels;
            var channelConfig = (ChannelConfiguration)audioInformation.Channels;

            // Throws MediaException for any frequency GetSamplingFrequencyIndex does not list,
            // before any boxes are built.
            var samplingFrequencyIndex = GetSamplingFrequencyIndex(audioInformation);
            var decoderSpecificInfo = new Mp4AudioDecoderSpecificInfo(samplingFrequencyIndex, channelConfig);
            var decoderConfigDescriptor = new DecoderConfigDescriptor(
                objectTypeIndication: ObjectTypeIndication.Mp4Audio,
                streamType: StreamType.AudioStream,
                bufferSize: BufferSizeDb,
                decoderSpecificInfo: decoderSpecificInfo);

            // The ES_ID is the track id cast to ushort, so only its low 16 bits are kept.
            var esdsBox = new ElementaryStreamDescriptorBox(new ESDescriptor(esID: (ushort)trackId, decoderConfigDescriptor: decoderConfigDescriptor));

            // The sample rate is stored in 16.16 fixed point; for example, 16000 becomes 16000 <<
            // 16 = 1,048,576,000.
            var sampleRateFixedPoint16Dot16 = GetFixedPoint16Dot16(audioInformation.SampleFrequency);
            return new Mp4AudioSampleEntry(DataReferenceIndex, channelCount, sampleSize, sampleRateFixedPoint16Dot16, esdsBox);
        }

        /// <summary>
        /// Builds a video trak around a sample table the caller supplies. The duration is converted
        /// to timescale units for the track header. Width and height are written in 16.16 fixed
        /// point, volume is 0, and the track is flagged enabled, in movie and in preview.
        /// </summary>
        public TrackBox GetVideoTrackBox(
            uint trackId,
            VideoInformation videoInformation,
            SampleTableBox sampleTableBox,
            uint timeScale,
            TimeSpan duration,
            NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            var durationTimeUnits = (uint)ScaleTime(duration, timeScale);
            var trackheader = new TrackHeaderBox(
                flags: (uint)(TrackHeaderBox.TrackFlags.TrackEnabled | TrackHeaderBox.TrackFlags.TrackInMovie | TrackHeaderBox.TrackFlags.TrackInPreview),
                creationTime: 0,
                modificationTime: 0,
                trackId: trackId,
                duration: durationTimeUnits,
                volume: 0,
                transformationMatrix: null,
                width: GetFixedPoint16Dot16(videoInformation.Resolution.Width),
                height: GetFixedPoint16Dot16(videoInformation.Resolution.Height));

            return GetMediaTrackBox(sampleTableBox, timeScale, duration, HandlerType.Video, VideoHandlerName, new VideoMediaHeaderBox(), trackheader);
        }

        /// <summary>
        /// Audio counterpart of the video track builder. Width and height are 0, and volume is 256,
        /// which is 1.0 in 8.8 fixed point.
        /// </summary>
        public TrackBox GetAudioTrackBox(uint trackId, SampleTableBox sampleTableBox, uint timeScale, TimeSpan duration)
        {
            var durationTimeUnits = (uint)ScaleTime(duration, timeScale);
            var trackheader = new TrackHeaderBox(
                flags: (uint)(TrackHeaderBox.TrackFlags.TrackEnabled | TrackHeaderBox.TrackFlags.TrackInMovie | TrackHeaderBox.TrackFlags.TrackInPreview),
                creationTime: 0,
                modificationTime: 0,
                trackId: trackId,
                duration: durationTimeUnits,
                volume: 1 << 8, // Max.
                transformationMatrix: null,
                width: 0,
                height: 0);

            return GetMediaTrackBox(sampleTableBox, timeScale, duration, HandlerType.Sound, AudioHandlerName, new SoundMediaHeaderBox(), trackheader);
        }

        /// <summary>
        /// Converts a TimeSpan into units of timeScale per second and rounds to the nearest unit.
        /// For example, 2.5 s is 25,000,000 ticks; divided by 10,000,000 ticks per second that is
        /// 2.5, and times a timescale of 90000 gives 225000.
        /// </summary>
        public static ulong ScaleTime(TimeSpan offset, uint timeScale)
        {
            return (ulong)Math.Round(offset.Ticks / (double)TimeSpan.TicksPerSecond * timeScale);
        }

        /// <summary>
        /// Builds the audio track for the initialization movie: a single sample entry in an
        /// otherwise empty sample table, zero duration, and a timescale fixed at 16000 whatever the
        /// SampleFrequency is.
        /// </summary>
        private TrackBox GetAudioTrackBox(AudioInformation audioInformation, uint trackId)
        {
            var sampleEntry = GetAudioSampleEntry(audioInformation, trackId);
            var sampleTableBox = SampleTableBoxFactory.CreateSampleTableBox(new[] { sampleEntry });
            return GetAudioTrackBox(trackId, sampleTableBox, 16000, TimeSpan.Zero);
        }

        /// <summary>
        /// Builds the video track for the initialization movie: a single sample entry, zero
        /// duration, and the caller's video timescale.
        /// </summary>
        private TrackBox GetVideoTrackBox(uint trackId, VideoInformation videoInformation, uint videoTimeScale, NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            var sampleEntry = GetVideoSampleEntry(videoInformation, nalUnitPrefixFormat);
            var sampleTableBox = SampleTableBoxFactory.CreateSampleTableBox(new[] { sampleEntry });
            return GetVideoTrackBox(trackId, videoInformation, sampleTableBox, videoTimeScale, TimeSpan.Zero, nalUnitPrefixFormat);
        }

        /// <summary>
        /// Only the exact frequencies listed map to an index. A near value such as 44000 falls to
        /// the default and throws.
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
                default:
                    throw new MediaException("Unknown sampling frequency: {0}", audioInformation.SampleFrequency);
            }
        }

        /// <summary>
        /// Assembles a trak from the track header, the media header (zero creation and modification
        /// times, with the given timescale and scaled duration), the handler reference, and a media
        /// information box. That media information box holds the data information, the sample table
        /// and the media-specific header.
        /// </summary>
        private static TrackBox GetMediaTrackBox(
            SampleTableBox sampleTableBox,
            uint timeScale,
            TimeSpan duration,
            HandlerType handlerType,
            string handlerName,
            GenericMediaHeaderBox mediaHeaderBox,
            TrackHeaderBox trackheader)
        {
            var dinf = new DataInformationBox(
                dataReferenceBox: new DataReferenceBox(new[]
                {
                    new DataEntryUrlBox(flags: 1, location: null)
                }));

            // When the DataEntryUrlBox contains a value of 1 in the flag field (indicating that the media data is in the same file), 
            // there are no additional fields in this box. When media is in other files, the location of these files should be stored 
            // as a URI (a string of UTF-8 characters).

            var minf = new MediaInformationBox(dinf, sampleTableBox, mediaHeaderBox);

            var handlerReferenceBox = new HandlerReferenceBox(handlerType, handlerName);
            var durationTimeUnits = (uint)ScaleTime(duration, timeScale);
            // The duration is scaled again here with the same formula, so the media header and the
            // track header agree whenever both use the same timescale.
            var mdia = new MediaBox(new MediaHeaderBox(0, 0, timeScale, durationTimeUnits), handlerReferenceBox, minf);

            var traks = new TrackBox(trackheader, mdia);
            return traks;
        }

        /// <summary>
        /// MJPEG needs no decoder-specific info, so the descriptor carries only the object type, a
        /// visual stream type and a buffer size of 0.
        /// </summary>
        private static Mp4VisualSampleEntry GetMjpegMp4VisualSampleEntry(VideoInformation videoInformation)
        {
            var decoderConfigDescriptor = new DecoderConfigDescriptor(
                objectTypeIndication: ObjectTypeIndication.JpegVideo,
                streamType: StreamType.VisualStream,
                bufferSize: 0,
                decoderSpecificInfo: null);

            return GetMp4VisualSampleEntry(videoInformation, decoderConfigDescriptor);
        }

        /// <summary>
        /// MPEG-4 Part 2 copies the bytes from Mpeg4ConfigurationData into the decoder-specific
        /// info; any other configuration type makes the cast throw.
        /// </summary>
        private static Mp4VisualSampleEntry GetMpeg4Part2Mp4VisualSampleEntry(VideoInformation videoInformation)
        {
            var decoderConfigDescriptor = new DecoderConfigDescriptor(
                objectTypeIndication: ObjectTypeIndication.Mp4Video,
                streamType: StreamType.VisualStream,
                bufferSize: 0,
                decoderSpecificInfo: new Mp4VisualDecoderSpecificInfo(((Mpeg4ConfigurationData)videoInformation.ConfigurationData).Data));

            return GetMp4VisualSampleEntry(videoInformation, decoderConfigDescriptor);
        }

        /// <summary>
        /// Shared by MJPEG and MPEG-4 Part 2. The ES_ID is fixed at 1 here, unlike the audio entry,
        /// which uses the track id. Width and height are cast to ushort.
        /// </summary>
        private static Mp4VisualSampleEntry GetMp4VisualSampleEntry(VideoInformation videoInformation, DecoderConfigDescriptor decoderConfigDescriptor)
        {
            const ushort FrameCount = 1;

            var width = (ushort)videoInformation.Resolution.Width;
            var height = (ushort)videoInformation.Resolution.Height;

            return new Mp4VisualSampleEntry(FrameCount, width, height, new ElementaryStreamDescriptorBox(new ESDescriptor(1, decoderConfigDescriptor)), pixelAspectRatioBox: null);
        }

        /// <summary>
        /// Builds the avcC-based entry from the H.264 configuration. profileCompatibility is
        /// written as 0, and the prefix format is passed into the record together with the SPS and
        /// PPS lists.
        /// </summary>
        private static AvcSampleEntry GetAvcSampleEntry(VideoInformation videoInformation, NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            const ushort FrameCount = 1;

            var configurationData = (H264ConfigurationData)videoInformation.ConfigurationData;

            var avcDecoderConfigurationRecord = new AvcDecoderConfigurationRecord(
                (byte)configurationData.ProfileIdc,
                profileCompatibility: 0,
                configurationData.LevelIdc,
                configurationData.ChromaFormatIdc,
                configurationData.BitDepthLumaMinus8,
                configurationData.BitDepthChromaMinus8,
                nalUnitPrefixFormat,
                configurationData.SequenceParameterSets,
                configurationData.PictureParameterSets);

            var avcConfigurationBox = new AvcConfigurationBox(avcDecoderConfigurationRecord);
            var width = (ushort)videoInformation.Resolution.Width;
            var height = (ushort)videoInformation.Resolution.Height;
            return new AvcSampleEntry(FrameCount, width, height, avcConfigurationBox, pixelAspectRatioBox: null);
        }

        /// <summary>
        /// Builds the hvcC-based entry. The one ParameterSets collection is split by NAL type into
        /// the VPS, SPS and PPS lists the record takes, in that order.
        /// </summary>
        private static HevcSampleEntry GetHevcSampleEntry(VideoInformation videoInformation, NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            const ushort FrameCount = 1;

            var configurationData = (H265ConfigurationData)videoInformation.ConfigurationData;
            var parameterSets = configurationData.ParameterSets;

            var hevcConfigurationBox = new HevcConfigurationBox(new HevcDecoderConfigurationRecord(
                configurationData.GeneralTierFlag,
                configurationData.ProfileIdc,
                configurationData.GeneralProfileCompatibilityFlags,
                configurationData.LevelIdc,
                configurationData.MinSpatialSegmentationIdc,
                configurationData.ChromaFormatIdc,
                configurationData.BitDepthLumaMinus8,
                configurationData.BitDepthChromaMinus8,
                nalUnitPrefixFormat,
                parameterSets.GetNalUnitsByType(H265NalUnitType.VideoParameterSet),
                parameterSets.GetNalUnitsByType(H265NalUnitType.SequenceParameterSet),
                parameterSets.GetNalUnitsByType(H265NalUnitType.PictureParameterSet)));

            var width = (ushort)videoInformation.Resolution.Width;
            var height = (ushort)videoInformation.Resolution.Height;
            return new HevcSampleEntry(FrameCount, width, height, hevcConfigurationBox, pixelAspectRatioBox: null);
        }

        /// <summary>
        /// Scans forward from startPosition and returns the first index where the prefix matches.
        /// The loop condition keeps the whole pattern inside the data; for example, with length 10
        /// and a 3-byte pattern, the last index tried is 7. Returns null when nothing matches.
        /// </summary>
        private static uint? TryGetNalUnitPrefixPosition(DataSpan sequenceHeaderData, uint startPosition, IReadOnlyList<byte> nalUnitPrefix)
        {
            for (var index = startPosition; sequenceHeaderData.Length - index >= nalUnitPrefix.Count; index++)
            {
                if (IsDataMatchingPattern(sequenceHeaderData, index, nalUnitPrefix))
                {
                    return index;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares byte by byte and stops at the first mismatch. Bounds are not checked here; the
        /// caller's loop condition provides them.
        /// </summary>
        private static bool IsDataMatchingPattern(DataSpan data, uint startIndex, IReadOnlyList<byte> pattern)
        {
            for (var patternIndex = (uint)0; patternIndex < pattern.Count; patternIndex++)
            {
                if (data[startIndex + patternIndex] != pattern[(int)patternIndex])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Every prefix format listed is split by NalUnitPrefixService, and only units that pass
        /// IsH265VideoOrSeiNalUnit are kept. Unlike the H.264 path, an empty result is not
        /// rejected, so it is passed on to ToPrefixedData.
        /// </summary>
        private static DataSpan GetH265VideoSampleData(DataSpan frameData, NalUnitPrefixFormat frameNalUnitPrefixFormat, NalUnitPrefixFormat targetNalUnitPrefixFormat)
        {
            DataSpan[] nalUnits;

            switch (frameNalUnitPrefixFormat)
            {
                case NalUnitPrefixFormat.ThreeByteStartCode:
                case NalUnitPrefixFormat.FourByteStartCode:
                case NalUnitPrefixFormat.OneByteLengthField:
                case NalUnitPrefixFormat.TwoByteLengthField:
                case NalUnitPrefixFormat.FourByteLengthField:
                    nalUnits = NalUnitPrefixService.GetNalUnits(frameData, frameNalUnitPrefixFormat).Where(H265NalUnitUtility.IsH265VideoOrSeiNalUnit).ToArray();
                    break;

                default:
                    throw Asserter.FailException("Unsupported prefix format: {0}", frameNalUnitPrefixFormat);
            }

            return NalUnitPrefixService.ToPrefixedData(nalUnits, targetNalUnitPrefixFormat);
        }

        /// <summary>
        /// Three-byte start codes go through a custom scan that returns a single unit. The other
        /// formats are split and filtered down to slice units. If no unit survives, the method
        /// throws instead of emitting an empty sample.
        /// </summary>
        private static DataSpan GetH264VideoSampleData(DataSpan frameData, NalUnitPrefixFormat nalUnitPrefixFormat, NalUnitPrefixFormat targetNalUnitPrefixFormat)
        {
            DataSpan[] nalUnits;
            switch (nalUnitPrefixFormat)
            {
                case NalUnitPrefixFormat.ThreeByteStartCode:
                    nalUnits = new[] { GetH264VideoNalUnitFromStartCodeData(frameData) };
                    break;

                case NalUnitPrefixFormat.OneByteLengthField:
                case NalUnitPrefixFormat.TwoByteLengthField:
                case NalUnitPrefixFormat.FourByteLengthField:
                case NalUnitPrefixFormat.FourByteStartCode:
                    nalUnits = NalUnitPrefixService.GetNalUnits(frameData, nalUnitPrefixFormat).Where(nalUnit => IsH264VideoNalUnit(nalUnit[0])).ToArray();
                    break;

                default:
                    throw new MediaException("Unsupported prefix format: {0}", nalUnitPrefixFormat);
            }

            if (nalUnits.IsEmpty())
            {
                throw new MediaException("Unable to get any H264 video NAL units.");
            }

            return NalUnitPrefixService.ToPrefixedData(nalUnits, targetNalUnitPrefixFormat);
        }

        /// <summary>
        /// Finds each three-byte start code in turn, moves index past it and checks the header byte
        /// that follows. The first slice found returns everything from its header byte to the end
        /// of the frame, including any units after it. For example, if the first start code is
        /// followed by a parameter set and the second by a slice, the result starts at the second
        /// unit.
        /// </summary>
        private static DataSpan GetH264VideoNalUnitFromStartCodeData(DataSpan frameData)
        {
            var pattern = NalUnitPrefixService.ThreeByteStartCode;
            var patternLength = (uint)pattern.Count;

            uint index = 0;

            while (true)
            {
                var patternIndexOrNull = TryGetNalUnitPrefixPosition(frameData, index, pattern);
                if (!patternIndexOrNull.HasValue)
                {
                    break;
                }

                // Moving index past the matched pattern means the next search starts after this
                // start code, so the loop always moves forward and ends.
                index = patternIndexOrNull.Value + patternLength;

                if (IsH264VideoNalUnit(frameData[index]))
                {
                    var nalUnitLength = frameData.Length - index;
                    Log.Trace($"Found H.264 NAL unit at index {index}, length {nalUnitLength}");
                    return frameData.Slice(index, nalUnitLength);
                }
            }

            // Reached when no start code is followed by a slice header, including frames that
            // contain no start code at all.
            throw new MediaException("No valid sample NAL unit type found.");
        }

        /// <summary>
        /// Takes five bits from the header byte, starting at bit 3, as the NAL unit type. Only IDR
        /// and non-IDR coded slices count as video; every other type is treated as non-video and
        /// filtered out.
        /// </summary>
        private static bool IsH264VideoNalUnit(byte nalUnitHeader)
        {
            var nalUnitType = (H264NalUnitType)BitManipulator.GetBits(nalUnitHeader, startIndex: 3, length: 5);
            switch (nalUnitType)
            {
                case H264NalUnitType.CodedSliceNonIdrPicture:
                case H264NalUnitType.CodedSliceIdrPicture:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Shifting left by 16 puts the integer in the high half of a 16.16 value; for example,
        /// 1080 becomes 70,778,880.
        /// </summary>
        private static uint GetFixedPoint16Dot16(uint value)
        {
            return value << 16;
        }
    }
}
