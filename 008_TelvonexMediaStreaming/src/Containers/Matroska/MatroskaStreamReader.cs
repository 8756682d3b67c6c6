/*
 * Turns a Matroska byte stream, pulled from an upstream data-span filter, into media frames. Read
 * reads top-level EBML elements one at a time through ReadElement, which acts on each element ID
 * and updates shared state: timecode scale, base date, cluster time, current block, and the track
 * maps. A Tracks element produces a media-type frame listing every known type. A SimpleBlock or
 * BlockGroup produces one data frame, timestamped as base date plus cluster time plus block
 * offset. Input must be assigned once and Start called before Read, and all bytes pass through
 * DataProvider so the byte count can detect the end of the segment.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Text;
    using Telvonex.MediaStreaming.Codecs;
    using Telvonex.MediaStreaming.Codecs.H264;
    using Telvonex.MediaStreaming.Codecs.H265;
    using Telvonex.MediaStreaming.Containers.Matroska.Private;
    using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
    using Telvonex.MediaStreaming.DirectShow;
    using Telvonex.MediaStreaming.MediaExceptions;
    using Telvonex.MediaStreaming.Serialization;
    using JetBrains.Annotations;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Pull-based reader that keeps its parse state in fields between calls, so one instance must
    /// read one stream from its beginning, in order.
    /// </summary>
    public class MatroskaStreamReader : IMediaFrameReadFilter
    {
        /// <summary>
        /// Upper bound, in bytes, for any single request to DataProvider, such as 50,000,000; it
        /// also keeps the later cast of the length to uint in range.
        /// </summary>
        private const ulong MatroskaFrameMaxLimit = 50 * 1000 * 1000;
        private readonly ILog log = Log.Create();
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        /// <summary>
        /// Holds one media type per track type, so a second track of the same type replaces the
        /// first entry.
        /// </summary>
        private readonly Dictionary<TrackType, TelvonexMediaType> telvonexMediaTypes = new Dictionary<TrackType, TelvonexMediaType>();
        private readonly IReadOnlyList<FourCC> targetFourCcs;
        private readonly bool useDateUtcElement;
        /// <summary>
        /// Maps Matroska track numbers to track types; each block's track number is resolved
        /// through this map and then through telvonexMediaTypes.
        /// </summary>
        private readonly Dictionary<uint, TrackType> trackTypes = new Dictionary<uint, TrackType>();
        /// <summary>
        /// Running total of every length requested from DataProvider, including element headers and
        /// discarded bodies; it is compared with segmentLength plus ebmlHeadLength to detect the
        /// end.
        /// </summary>
        private ulong readBytes;
        /// <summary>
        /// Stays null when the Segment header declares no data size; the end of the stream is then
        /// detected only through EndOfMediaException.
        /// </summary>
        private ulong? segmentLength;
        private ulong? ebmlHeadLength;
        private TimeSpan currentClusterTime;
        private SimpleBlockElement currentBlockElement;
        /// <summary>
        /// Base date that cluster and block times are added to; it is DateTime.MinValue unless the
        /// DateUTC element is used and present.
        /// </summary>
        private DateTime dateUtc;
        private IDataSpanReadFilter input;
        /// <summary>
        /// Nanoseconds per Matroska timecode unit, taken from SegmentInformation; while it is zero
        /// every converted time is zero.
        /// </summary>
        private ulong timecodeScale;
        /// <summary>
        /// Set by the last video track entry; both NAL unit re-prefixing and F-frame detection
        /// depend on it.
        /// </summary>
        private VideoTypeConversionInformation videoTypeConversionInformation;

        public MatroskaStreamReader(DirectShowMediaSubtype h264MediaSubtype = DirectShowMediaSubtype.H264,
                                    DirectShowMediaSubtype h265MediaSubtype = DirectShowMediaSubtype.Hevc,
                                    bool useDateUtcElement = true)
            : this(ObjectProvider.GetTelvonexMediaTypeService(),
                   new[] { h264MediaSubtype.ToFourCC(), h265MediaSubtype.ToFourCC() },
                   useDateUtcElement)
        {
        }

        /// <summary>
        /// A null FourCC becomes a null target list rather than an empty one.
        /// </summary>
        internal MatroskaStreamReader(
            ITelvonexMediaTypeService telvonexMediaTypeService,
            FourCC? targetFourCC,
            bool useDateUtcElement)
            : this(telvonexMediaTypeService, targetFourCC.HasValue ? new[] { targetFourCC.Value } : null, useDateUtcElement)
        {
        }

        internal MatroskaStreamReader(
            ITelvonexMediaTypeService telvonexMediaTypeService,
            IReadOnlyList<FourCC> targetFourCcs,
            bool useDateUtcElement)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.targetFourCcs = targetFourCcs;
            this.useDateUtcElement = useDateUtcElement;
        }

        public IDataSpanReadFilter Input
        {
            get => this.input;
            // Input can be assigned only once; a second assignment throws even when it passes the
            // same filter.
            set
            {
                if (this.input != null)
                {
                    throw new InvalidOperationException("Input filter already set.");
                }

                this.input = value;
            }
        }

        /// <summary>
        /// Must run after Input is assigned and before the first Read; it only starts the upstream
        /// filter.
        /// </summary>
        public void Start()
        {
            if (this.input == null)
            {
                throw new InvalidOperationException("Missing input filter.");
            }

            this.log.Debug("Start");

            this.input.Start();
        }

        /// <summary>
        /// Loops over elements until a block element is read, skipping headers, clusters, timecodes
        /// and unknown elements, but returns early with a media-type frame on Tracks or with end of
        /// stream. Example: an EBML head of 40 bytes and a Segment of total size 1000 end the
        /// stream once readBytes reaches 1040.
        /// </summary>
        public MediaFrame Read()
        {
            MatroskaElementId readMatroskaElementId;
            do
            {
                // ebmlHeadLength is always set before segmentLength, because ReadElement rejects a
                // Segment that comes first.
                if (this.segmentLength.HasValue && this.readBytes >= this.segmentLength.Value + this.ebmlHeadLength.GetValueOrDefault())
                {
                    // Segment length and EBML length has been determined and matches the amount of read bytes  
                    return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile);
                }

                try
                {
                    // A short read anywhere inside an element, including partway through a block,
                    // is reported as a normal end of file.
                    readMatroskaElementId = this.ReadElement();
                }
                catch (EndOfMediaException)
                {
                    return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile);
                }

                if (ReadMediaTypeInformation(readMatroskaElementId))
                {
                    return this.telvonexMediaTypeService.CreateMediaTypeFrame(this.telvonexMediaTypes.Values.ToArray());
                }
            }
            while (!ReadElementWithMedia(readMatroskaElementId));

            // Resolves the block's track to its media type; an unknown track number throws.
            TelvonexMediaType telvonexMediaType = this.GetTelvonexMediaTypeOfCurrentBlock();

            // The cast to long selects the signed overload, since a block's timecode is an offset
            // relative to its cluster.
            TimeSpan blockRelativeTimeCode = this.ToTimeSpan((long)this.currentBlockElement.TimeCode);
            var result = new MediaFrame(
                telvonexMediaType.MajorFormat,
                this.GetFrameType(this.currentBlockElement.IsKeyFrame, telvonexMediaType.MajorFormat),
                this.currentBlockElement.IsInvisible,
                this.dateUtc.Add(this.currentClusterTime.Add(blockRelativeTimeCode)),
                this.GetAccessUnit(this.currentBlockElement.Data, telvonexMediaType.MajorFormat));
            this.log.Trace($"Read: {result}");
            return result;
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                "MatroskaStreamReader",
                this.GetHashCode(),
                new Dictionary<string, string>
                {
                    { "targetFourCcs", string.Join(", ", this.targetFourCcs) },
                    { "useDateUtcElement", $"{this.useDateUtcElement}" }
                },
                this.Input.GetFilterInfo());
        }

        /// <summary>
        /// Passed as the data-provider delegate to every deserializer, so each byte read is
        /// counted. readBytes grows by the requested length, not by the size of the returned span.
        /// Example: a length of 60,000,000 throws before any read.
        /// </summary>
        internal DataSpan DataProvider(ulong length)
        {
            if (length > MatroskaFrameMaxLimit)
            {
                throw new GeneralMediaException($"Implementation does not support providing data of length larger than: {MatroskaFrameMaxLimit}. Length: {length}");
            }

            DataSpan result = this.input.Read((uint)length);
            this.readBytes += length;
            return result;
        }

        /// <summary>
        /// Scales a raw timecode into 100-nanosecond ticks. Example: a scale of 1,000,000 ns gives
        /// a factor of 10,000, so a raw value of 1500 becomes 15,000,000 ticks, which is 1.5 s.
        /// </summary>
        private TimeSpan ToTimeSpan(ulong timecodeRaw)
        {
            double timecodeElementToNanoSecondConversionFactor = this.timecodeScale / 100.0;
            return TimeSpan.FromTicks((long)Math.Round(timecodeRaw * timecodeElementToNanoSecondConversionFactor));
        }

        /// <summary>
        /// Same conversion as the unsigned overload, used for block offsets, which may be negative.
        /// </summary>
        private TimeSpan ToTimeSpan(long timecodeRaw)
        {
            double timecodeElementToNanoSecondConversionFactor = this.timecodeScale / 100.0;
            return TimeSpan.FromTicks((long)Math.Round(timecodeRaw * timecodeElementToNanoSecondConversionFactor));
        }

        /// <summary>
        /// Two-step lookup from track number to track type to media type; each missing step throws,
        /// and the message lists the available entries.
        /// </summary>
        private TelvonexMediaType GetTelvonexMediaTypeOfCurrentBlock()
        {
            uint trackNumber = this.currentBlockElement.TrackNumber;
            if (!this.trackTypes.TryGetValue(trackNumber, out TrackType trackType))
            {
                throw new GeneralMediaException($"Could not find data type for track: {trackNumber}. Available types: '{GetTypes(this.trackTypes)}'");
            }

            if (!this.telvonexMediaTypes.TryGetValue(trackType, out TelvonexMediaType result))
            {
                throw new GeneralMediaException($"Could not find telvonex media type for data type: {trackType}. Available types: '{GetTypes(this.telvonexMediaTypes)}'");
            }

            return result;
        }

        /// <summary>
        /// Only these two IDs end Read's loop with a data frame; currentBlockElement has just been
        /// replaced by ReadElement.
        /// </summary>
        private static bool ReadElementWithMedia(MatroskaElementId readMatroskaElementId)
        {
            return readMatroskaElementId == MatroskaElementId.BlockGroup
                || readMatroskaElementId == MatroskaElementId.SimpleBlock;
        }

        /// <summary>
        /// Read reports every Tracks element as a media-type frame, so a stream with repeated
        /// Tracks emits several such frames.
        /// </summary>
        private static bool ReadMediaTypeInformation(MatroskaElementId readMatroskaElementId)
        {
            return readMatroskaElementId == MatroskaElementId.Tracks;
        }

        /// <summary>
        /// Only video payloads are rewritten; audio and application data are returned as they were
        /// read.
        /// </summary>
        private DataSpan GetAccessUnit(DataSpan sampleData, MajorFormat majorFormat)
        {
            switch (majorFormat)
            {
                case MajorFormat.Video:
                    return this.GetVideoAccessUnit(sampleData);
                case MajorFormat.Audio:
                    return sampleData;
                case MajorFormat.ApplicationData:
                    return sampleData;
                default:
                    throw Asserter.FailException("Unexpected major format: {0}", majorFormat);
            }
        }

        /// <summary>
        /// Splits the sample into NAL units using the source prefix format, then joins them with
        /// the target prefix format, both from the last video track entry.
        /// </summary>
        private DataSpan GetVideoAccessUnit(DataSpan sampleData)
        {
            return NalUnitPrefixService.ToPrefixedData(
                NalUnitPrefixService.GetNalUnits(sampleData, this.videoTypeConversionInformation.SourceNalUnitPrefixFormat),
                this.videoTypeConversionInformation.TargetNalUnitPrefixFormat);
        }

        /// <summary>
        /// Reads one element header and then acts on the ID. The bodies of Segment and Cluster are
        /// not consumed, so their children are read as the next elements. This flattens the
        /// hierarchy into a single sequence for Read to walk. The returned value is the EBML ID
        /// cast to MatroskaElementId.
        /// </summary>
        private MatroskaElementId ReadElement()
        {
            var ebmlElement = BaseElementContent.Deserialize(this.DataProvider);

            switch (ebmlElement.ElementId)
            {
                case EbmlElementId.Ebml:
                    // Recorded before the head body is parsed, so the end-of-segment check counts
                    // the EBML head as well as the Segment.
                    this.ebmlHeadLength = ebmlElement.TotalSize;

                    EbmlHeadElement ebmlHead = EbmlHeadElement.Deserializer(ebmlElement.ElementDataSize, this.DataProvider);
                    this.ValidateElements(ebmlHead.DocType, ebmlHead.DocTypeVersion, ebmlHead.DocTypeReadVersion);
                    break;
                case EbmlElementId.Segment:
                    if (!this.ebmlHeadLength.HasValue)
                    {
                        throw new GeneralMediaException("EBML element was not read before Segment element.");
                    }

                    // With an unknown size, segmentLength stays null and only an end-of-media
                    // exception ends reading.
                    if (ebmlElement.HasElementDataSize)
                    {
                        this.segmentLength = ebmlElement.TotalSize;
                    }

                    break;
                // Nothing is read here, so the cluster's Timecode and block children follow as
                // separate elements.
                case EbmlElementId.Cluster:
                    break;
                case EbmlElementId.Tracks:
                    this.ReadTracks(ebmlElement.ElementDataSize);
                    break;
                case EbmlElementId.SegmentInformation:
                    this.ReadSegmentInformation(ebmlElement.ElementDataSize);
                    break;
                case EbmlElementId.BlockGroup:
                    this.ReadBlockGroup(ebmlElement.ElementDataSize);
                    break;
                case EbmlElementId.SimpleBlock:
                    this.ReadSimpleBlock(ebmlElement.ElementDataSize);
                    break;
                case EbmlElementId.Timecode:
                    this.ReadTimecode(ebmlElement.ElementDataSize);
                    break;
                default:
                    // Unknown elements are read and dropped so the stream stays aligned; their
                    // bytes still count toward readBytes.
                    this.DataProvider(ebmlElement.ElementDataSize); // discard
                    break;
            }

            return (MatroskaElementId)ebmlElement.ElementId;
        }

        /// <summary>
        /// Accepts only the doc type "matroska", so any other doc type throws. A read version of 2
        /// or lower passes and 3 throws; docTypeVersion is only logged.
        /// </summary>
        [ContractAnnotation("docTypeVersion:null => halt; docTypeReadVersion:null => halt")]
        private void ValidateElements(string docType, ulong docTypeVersion, ulong docTypeReadVersion)
        {
            if (docType != "matroska")
            {
                throw new GeneralMediaException("docType is not 'matroska'. DocType: '" + (docType ?? "null") + "'");
            }

            this.log.Info($"docTypeVersion: {docTypeVersion}");
            if (docTypeReadVersion > 2)
            {
                throw new GeneralMediaException(
                    Txt.I($"docTypeReadVersion higher than ",
                          $"'{2}' is not supported ",
                          $"by this reader. DocTypeReadVersion: ",
                          $"'{docTypeReadVersion.ToString(CultureInfo.InvariantCulture)}'"));
            }
        }

        /// <summary>
        /// Registers every track entry in order; an unsupported track type or codec in any entry
        /// stops the whole read with an exception.
        /// </summary>
        private void ReadTracks(ulong elementDataSize)
        {
            var tracksElement = TracksElement.Deserialize(elementDataSize, this.DataProvider);
            foreach (TrackEntryElement trackEntryElement in tracksElement.TrackEntries)
            {
                this.HandleTrackEntry(trackEntryElement);
            }
        }

        /// <summary>
        /// When useDateUtcElement is false or DateUTC is absent, the base is DateTime.MinValue, so
        /// frame times become offsets from that value.
        /// </summary>
        private void ReadSegmentInformation(ulong elementDataSize)
        {
            SegmentInformationElement segmentElement = SegmentInformationElement.Deserialize(elementDataSize, this.DataProvider);
            this.timecodeScale = segmentElement.TimecodeScale;
            this.dateUtc = this.useDateUtcElement ? segmentElement.DateUtc ?? DateTime.MinValue : DateTime.MinValue;
        }

        private void ReadSimpleBlock(ulong elementDataSize)
        {
            // Replaces the previous block; Read uses it right after ReadElement returns.
            SimpleBlockElement simpleBlockElement = SimpleBlockElement.Deserialize(this.DataProvider, elementDataSize);
            this.log.Trace($"Block Timecode: {simpleBlockElement.TimeCode}");
            this.currentBlockElement = simpleBlockElement;
        }

        /// <summary>
        /// A BlockGroup is converted into a SimpleBlockElement so that Read handles both block
        /// forms the same way.
        /// </summary>
        private void ReadBlockGroup(ulong elementDataSize)
        {
            BlockGroupElement blockGroupElement = BlockGroupElement.Deserialize(this.DataProvider, elementDataSize);

            // A block without a ReferenceBlock refers to no other frame, so it is treated as a key
            // frame.
            bool isKeyFrame = !blockGroupElement.ReferenceBlock.HasValue;
            this.currentBlockElement = new SimpleBlockElement(
                blockGroupElement.BlockElement.TrackNumber,
                blockGroupElement.BlockElement.TimeCode,
                isKeyFrame,
                blockGroupElement.BlockElement.IsInvisible,
                blockGroupElement.BlockElement.IsDiscardable,
                blockGroupElement.BlockElement.Data);
        }

        /// <summary>
        /// Each cluster's Timecode replaces the previous one; blocks read before any Timecode use
        /// TimeSpan.Zero.
        /// </summary>
        private void ReadTimecode(ulong elementDataSize)
        {
            this.currentClusterTime = this.DeserializeTimecodeElement(elementDataSize, this.DataProvider);
            this.log.Trace($"Cluster TimeCode: {this.currentClusterTime:c}");
        }

        /// <summary>
        /// Cluster timecodes are unsigned integers and use the unsigned ToTimeSpan overload.
        /// </summary>
        private TimeSpan DeserializeTimecodeElement(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            DataSpan timecodeDataSpan = dataProvider(elementDataSize);
            ulong timecodeRaw = EbmlTypeDeserializer.DeserializeUnsignedInteger(timecodeDataSpan);
            return this.ToTimeSpan(timecodeRaw);
        }

        /// <summary>
        /// Only video, audio and metadata tracks are accepted; any other type, such as subtitles,
        /// throws.
        /// </summary>
        private void HandleTrackEntry(TrackEntryElement trackEntryElement)
        {
            switch (trackEntryElement.TrackType)
            {
                case TrackType.Video:
                    this.HandleVideoTrackElement(trackEntryElement);
                    break;
                case TrackType.Audio:
                    this.HandleAudioTrackEntry(trackEntryElement);
                    break;
                case TrackType.Metadata:
                    this.HandleMetadataTrackEntry(trackEntryElement);
                    break;
                default:
                    throw new GeneralMediaException($"Unsupported track type: {trackEntryElement.TrackType}");
            }
        }

        private void HandleMetadataTrackEntry(TrackEntryElement trackEntryElement)
        {
            TelvonexMediaType telvonexMediaType = GetMetadataType(trackEntryElement);

            this.telvonexMediaTypes[TrackType.Metadata] = telvonexMediaType;
            this.trackTypes[trackEntryElement.TrackNumber] = TrackType.Metadata;
        }

        /// <summary>
        /// Only the "M_ONVIF" codec is recognised for metadata tracks.
        /// </summary>
        private TelvonexMediaType GetMetadataType(TrackEntryElement trackEntryElement)
        {
            switch (trackEntryElement.CodecId)
            {
                case "M_ONVIF":
                    return this.GetOnvifType(trackEntryElement);
                default:
                    throw new GeneralMediaException("Unknown metadata codec: " + trackEntryElement.CodecId);
            }
        }

        private TelvonexMediaType GetOnvifType(TrackEntryElement trackEntryElement)
        {
            TransformationMatrix transformationMatrix = GetTransformationMatrix(trackEntryElement.CodecPrivateData);
            return this.telvonexMediaTypeService.CreateOnvifMetadataType(transformationMatrix);
        }

        /// <summary>
        /// Without codec private data the identity matrix is used, so the metadata coordinates are
        /// left unchanged.
        /// </summary>
        private static TransformationMatrix GetTransformationMatrix(DataSpan? codecPrivateData)
        {
            TransformationMatrix transformation = codecPrivateData.HasValue
                ? TransformationMatrix.Deserialize(new ByteSequenceReader(codecPrivateData.Value.ToByteArraySpan()))
                : TransformationMatrix.CreateIdentityMatrix();
            return transformation;
        }

        /// <summary>
        /// Video tracks must carry CodecPrivate data because every video codec path below parses
        /// it.
        /// </summary>
        private void HandleVideoTrackElement(TrackEntryElement trackEntryElement)
        {
            DataSpan? bitmapDataSpan = trackEntryElement.CodecPrivateData;

            if (!bitmapDataSpan.HasValue)
            {
                throw new GeneralMediaException("CodecPrivate does not match CodecId.");
            }

            this.videoTypeConversionInformation = GetVideoTypeInformation(trackEntryElement, bitmapDataSpan.Value);
            this.log.Info(this.videoTypeConversionInformation.VideoInformation);

            this.telvonexMediaTypes[TrackType.Video] = this.videoTypeConversionInformation.TelvonexMediaType;
            this.trackTypes[trackEntryElement.TrackNumber] = TrackType.Video;
        }

        /// <summary>
        /// AV1 takes its resolution from the track's Video element instead of from the codec
        /// private data.
        /// </summary>
        private static VideoTypeConversionInformation GetAv1VideoTypeInformation(
            DataSpan codecPrivateData,
            VideoElement videoElement,
            double? defaultFrameRate)
        {
            return VideoTypeConversionInformationService.CreateAv1VideoTypeInformation(
                codecPrivateData,
                videoElement.Width,
                videoElement.Height,
                defaultFrameRate);
        }

        /// <summary>
        /// The AVC decoder configuration record comes from CodecPrivate, and targetFourCcs selects
        /// the output variant.
        /// </summary>
        private VideoTypeConversionInformation GetAvcVideoTypeInformation(DataSpan codecPrivateData, double? defaultFrameRate)
        {
            AvcDecoderConfigurationRecord avcDecoderConfigurationRecord =
                AvcDecoderConfigurationRecord.Deserialize(codecPrivateData.ToByteArraySpan());
            return VideoTypeConversionInformationService.CreateH264VideoTypeInformation(
                avcDecoderConfigurationRecord,
                defaultFrameRate,
                this.targetFourCcs);
        }

        /// <summary>
        /// Same as the AVC path, but parses an HEVC decoder configuration record.
        /// </summary>
        private VideoTypeConversionInformation GetHevcVideoTypeInformation(DataSpan codecPrivateData, double? defaultFrameRate)
        {
            HevcDecoderConfigurationRecord avcDecoderConfigurationRecord =
                HevcDecoderConfigurationRecord.Deserialize(codecPrivateData.ToByteArraySpan());
            return VideoTypeConversionInformationService.CreateH265VideoTypeInformation(
                avcDecoderConfigurationRecord,
                defaultFrameRate,
                this.targetFourCcs);
        }

        private static VideoTypeConversionInformation GetAspVideoTypeInformation(DataSpan codecPrivateData, double? defaultFrameRate)
        {
            return VideoTypeConversionInformationService.CreateMpeg4Part2VideoTypeInformation(codecPrivateData, defaultFrameRate);
        }

        /// <summary>
        /// CodecPrivate holds a BITMAPINFOHEADER here, and only MJPEG compression is accepted;
        /// width and height are cast to uint.
        /// </summary>
        private static VideoTypeConversionInformation GetFourCCVideoTypeInformation(DataSpan codecPrivateData, double? defaultFrameRate)
        {
            var bitmapInfoHeader = BitmapInfoHeader.Deserialize(new ByteSequenceReader(codecPrivateData.ToByteArraySpan()));
            switch (bitmapInfoHeader.Compression)
            {
                case (uint)FourCC.MJpeg:
                    return VideoTypeConversionInformationService.CreateMjpegVideoTypeInformation(
                        new Resolution((uint)bitmapInfoHeader.Width, (uint)bitmapInfoHeader.Height),
                        null,
                        defaultFrameRate);

                default:
                    throw new GeneralMediaException($"Unknown FourCC: {bitmapInfoHeader.Compression}");
            }
        }

        /// <summary>
        /// Derives frames per second from the default frame duration. Example: 40 ms gives 1 / 0.04
        /// = 25 fps; a missing duration gives null.
        /// </summary>
        private VideoTypeConversionInformation GetVideoTypeInformation(TrackEntryElement trackEntryElement, DataSpan codecPrivateData)
        {
            double? defaultFrameRate = trackEntryElement.DefaultFrameDuration?.TotalSeconds is { } totalSeconds
                                           ? 1.0d / totalSeconds
                                           : null;

            switch (trackEntryElement.CodecId)
            {
                case "V_MPEG4/ISO/AVC":
                    return this.GetAvcVideoTypeInformation(codecPrivateData, defaultFrameRate);
                case "V_MPEGH/ISO/HEVC":
                    return this.GetHevcVideoTypeInformation(codecPrivateData, defaultFrameRate);
                case "V_MPEG4/ISO/ASP":
                    return GetAspVideoTypeInformation(codecPrivateData, defaultFrameRate);
                case "V_MS/VFW/FOURCC":
                    return GetFourCCVideoTypeInformation(codecPrivateData, defaultFrameRate);
                case "V_AV1":
                    return GetAv1VideoTypeInformation(
                        codecPrivateData,
                        (VideoElement)trackEntryElement.MediaElement,
                        defaultFrameRate);
                default:
                    throw new GeneralMediaException("Unsupported codec: " + trackEntryElement.CodecId);
            }
        }

        /// <summary>
        /// After registering the type, logs the audio details as the media-type service reports
        /// them.
        /// </summary>
        private void HandleAudioTrackEntry(TrackEntryElement trackEntryElement)
        {
            TelvonexMediaType telvonexMediaType = GetAudioType(trackEntryElement);

            this.telvonexMediaTypes[TrackType.Audio] = telvonexMediaType;
            this.trackTypes[trackEntryElement.TrackNumber] = TrackType.Audio;

            AudioInformation audioInformation = this.telvonexMediaTypeService.GetAudioInformation(telvonexMediaType);
            this.log.Info(audioInformation);
        }

        /// <summary>
        /// Audio tracks must carry an Audio element; only AAC and MS/ACM codec IDs are accepted.
        /// </summary>
        private TelvonexMediaType GetAudioType(TrackEntryElement trackEntryElement)
        {
            if (!(trackEntryElement.MediaElement is AudioElement audioElement))
            {
                throw Asserter.FailException("Audio element missing");
            }

            switch (trackEntryElement.CodecId)
            {
                case "A_AAC":
                    return GetAacAudioType(audioElement);
                case "A_MS/ACM":
                    return this.GetMsAcmAudioType(trackEntryElement);
                default:
                    throw new GeneralMediaException("Unsupported codec: " + trackEntryElement.CodecId);
            }
        }

        private static TelvonexMediaType GetAacAudioType(AudioElement audioElement)
        {
            // The cast truncates the sampling frequency, so 44100.0 Hz becomes 44100.
            return AudioMediaTypeService.CreateAacAudioType(audioElement.Channels, (uint)audioElement.SamplingFrequency);
        }

        /// <summary>
        /// CodecPrivate holds a WAVEFORMATEX, and its format tag selects G.711 or G.726.
        /// </summary>
        private TelvonexMediaType GetMsAcmAudioType(TrackEntryElement trackEntryElement)
        {
            DataSpan? codecPrivateData = trackEntryElement.CodecPrivateData;
            if (!codecPrivateData.HasValue)
            {
                throw new GeneralMediaException("Missing CodecPrivateData.");
            }

            WaveFormatEx waveFormatEx =
                WaveFormatEx.Deserialize(new ByteSequenceReader(codecPrivateData.Value.ToByteArraySpan()));
            switch ((TwoCC)waveFormatEx.FormatTag)
            {
                case TwoCC.G711:
                    return this.telvonexMediaTypeService.CreateG711AudioType();

                case TwoCC.G726Rate32:
                case TwoCC.G726Rate24:
                    // Example: 4 bits per sample times 8000 samples per second gives 32000, the
                    // G.726 32 kbit/s rate.
                    uint bitRate = (waveFormatEx.BitsPerSample * waveFormatEx.SamplesPerSec);
                    return this.telvonexMediaTypeService.CreateG726AudioType(bitRate);

                default:
                    throw new GeneralMediaException($"Unsupported audio format tag: {waveFormatEx.FormatTag}");
            }
        }

        /// <summary>
        /// Builds "TrackType - description" pairs for error messages.
        /// </summary>
        private static string GetTypes(IDictionary<TrackType, TelvonexMediaType> telvonexMediaTypes)
        {
            return string.Join(
                ", ",
                telvonexMediaTypes.Select(
                    FormatTelvonexMediaType()));
        }

        private static Func<KeyValuePair<TrackType, TelvonexMediaType>, string> FormatTelvonexMediaType()
        {
            return item => string.Format(
                CultureInfo.InvariantCulture,
                "{0} - {1}",
                item.Key,
                MajorFormatDescription.GetDescription(item.Value.MajorFormat));
        }

        /// <summary>
        /// Builds "trackNumber - TrackType" pairs for error messages.
        /// </summary>
        private static string GetTypes(IDictionary<uint, TrackType> trackTypes)
        {
            return string.Join(
                ", ",
                trackTypes.Select(
                    item => string.Format(
                        CultureInfo.InvariantCulture,
                        "{0} - {1}",
                        item.Key,
                        item.Value)));
        }

        /// <summary>
        /// F-frame detection applies only to video and parses the current block's NAL units with
        /// the source prefix format. The parsing is separate from the parsing done in
        /// GetVideoAccessUnit.
        /// </summary>
        private FrameType GetFrameType(bool isKeyFrame, MajorFormat majorFormat)
        {
            bool isFFrame = false;

            if (majorFormat == MajorFormat.Video)
            {
                isFFrame = FrameTypeService.CheckForFFrame(
                    NalUnitPrefixService.GetNalUnits(this.currentBlockElement.Data, this.videoTypeConversionInformation.SourceNalUnitPrefixFormat));
            }

            return FrameTypeService.GetFrameType(isKeyFrame, isFFrame);
        }
    }
}
