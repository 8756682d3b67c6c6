/*
 * Converts between codec configuration and a serialized video media type, in both directions. Each
 * Create method derives the resolution, aspect ratio and sequence header bytes from codec data,
 * then CreateVideoType packs them into one buffer. GetVideoInformation and GetParameterSets undo
 * this through ReadVideoType, which checks the major format and the DirectShow media and format
 * types before it deserializes the MPEG2VIDEOINFO. The FourCC is written both into the subtype
 * GUID and into the bitmap compression field, and is read back from the subtype.
 */
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.Codecs.Av1;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.Codecs.Mpeg4;
using Telvonex.MediaStreaming.DirectShow;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Private
{
    /// <summary>
    /// Builds and reads video media types: the DirectShow media type beginning (video, the FourCC
    /// subtype, MPEG-2 video format) followed by an MPEG2VIDEOINFO whose sequence header holds the
    /// codec's configuration: H.264/H.265 parameter sets each with a 2-byte big-endian length,
    /// the AV1 codec configuration record, or the MPEG-4 part 2 configuration bytes (none for
    /// MJPEG). Frame rates travel as the average time per frame in 100 ns units.
    /// </summary>
    internal static class VideoMediaTypeService
    {
        /// <summary>
        /// Ticks of 100 ns per second; frame rate and average time per frame convert through this
        /// value in both directions.
        /// </summary>
        private const double TicksPerSecond = 10_000_000;

        /// <summary>
        /// The picture aspect ratio from the configuration is used unless overrideAspectRatio is
        /// given; the sets are stored in the given order, each behind its 2-byte length.
        /// </summary>
        public static TelvonexMediaType CreateH264VideoType(IReadOnlyList<DataSpan> parameterSets, double? frameRate, FourCC fourCC, AspectRatio? overrideAspectRatio = null)
        {
            var configuration = H264ConfigurationService.GetH264Configuration(parameterSets);
            var aspectRatio = overrideAspectRatio ?? configuration.ImageProperties.PictureAspectRatio;
            return CreateVideoType(fourCC, configuration.ImageProperties.Resolution, aspectRatio, frameRate, GetLengthPrefixedSets(parameterSets));
        }

        public static TelvonexMediaType CreateH265VideoType(IReadOnlyList<DataSpan> parameterSets, double? frameRate, FourCC fourCC)
        {
            var configuration = H265ConfigurationService.GetH265Configuration(parameterSets);
            return CreateVideoType(fourCC, configuration.ImageProperties.Resolution, configuration.ImageProperties.PictureAspectRatio, frameRate, GetLengthPrefixedSets(parameterSets));
        }

        /// <summary>
        /// The size comes from the caller, not from codecPrivate; the aspect ratio is width:height
        /// passed through Abbreviate, and codecPrivate is stored unchanged as the sequence header.
        /// </summary>
        public static TelvonexMediaType CreateAv1VideoType(DataSpan codecPrivate, uint width, uint height, double? frameRate)
        {
            var resolution = new Resolution(width, height);
            return CreateVideoType(FourCC.AV01, resolution, new AspectRatio(width, height).Abbreviate(), frameRate, codecPrivate.ToByteArray());
        }

        /// <summary>
        /// The configuration bytes supply the image properties and are also stored whole as the
        /// sequence header, under the Dx50 FourCC.
        /// </summary>
        public static TelvonexMediaType CreateMpeg4Part2VideoType(DataSpan configurationData, double? frameRate)
        {
            var imageProperties = Mpeg4ConfigurationService.GetImageProperties(configurationData);
            return CreateVideoType(FourCC.Dx50, imageProperties.Resolution, imageProperties.PictureAspectRatio, frameRate, configurationData.ToByteArray());
        }

        /// <summary>
        /// MJPEG has no configuration, so its sequence header is empty and GetConfigurationData
        /// returns null for it.
        /// </summary>
        public static TelvonexMediaType CreateMjpegVideoType(Resolution resolution, AspectRatio pictureAspectRatio, double? frameRate)
        {
            return CreateVideoType(FourCC.Mjpg, resolution, pictureAspectRatio, frameRate, Array.Empty<byte>());
        }

        public static VideoInformation GetVideoInformation(TelvonexMediaType videoType)
        {
            var (fourCC, videoInfo) = ReadVideoType(videoType);
            var header = videoInfo.VideoInfoHeader2;
            // Math.Abs turns a negative bitmap width or height into a positive size.
            var resolution = new Resolution((uint)Math.Abs(header.BitmapInfoHeader.Width), (uint)Math.Abs(header.BitmapInfoHeader.Height));
            var aspectRatio = new AspectRatio(header.PictureAspectRatioX, header.PictureAspectRatioY);
            // An average time per frame of 0 means no frame rate and gives null; for example,
            // 400000 gives 10,000,000 / 400000 = 25.
            double? frameRate = header.AverageTimePerFrame > 0 ? TicksPerSecond / header.AverageTimePerFrame : null;
            var encoding = GetVideoEncoding(fourCC);
            return new VideoInformation(encoding, resolution, aspectRatio, frameRate, fourCC, GetConfigurationData(encoding, videoInfo.SequenceHeader));
        }

        /// <summary>
        /// The parameter sets (H.264, H.265) of a video type, in the order they were given.
        /// </summary>
        public static IReadOnlyList<DataSpan> GetParameterSets(TelvonexMediaType videoType)
        {
            var (_, videoInfo) = ReadVideoType(videoType);
            return SplitLengthPrefixedSets(videoInfo.SequenceHeader);
        }

        /// <summary>
        /// Two FourCCs map to H.264 and two to H.265; any FourCC not listed gives Unknown instead
        /// of throwing.
        /// </summary>
        public static VideoEncoding GetVideoEncoding(FourCC fourCC)
        {
            switch (fourCC)
            {
                case FourCC.H264:
                case FourCC.Avc1:
                    return VideoEncoding.H264;
                case FourCC.Hevc:
                case FourCC.Hvc1:
                    return VideoEncoding.H265;
                case FourCC.Mjpg:
                    return VideoEncoding.Mjpeg;
                case FourCC.Dx50:
                    return VideoEncoding.Mpeg4;
                case FourCC.AV01:
                    return VideoEncoding.Av1;
                default:
                    return VideoEncoding.Unknown;
            }
        }

        private static TelvonexMediaType CreateVideoType(FourCC fourCC, Resolution resolution, AspectRatio pictureAspectRatio, double? frameRate, byte[] sequenceHeader)
        {
            // A null, zero or negative frame rate stores 0; otherwise the value is rounded, so
            // 29.97 fps gives 10,000,000 / 29.97 ≈ 333667.
            var averageTimePerFrame = frameRate > 0 ? (long)Math.Round(TicksPerSecond / frameRate.Value) : 0;
            // The bitmap header records one plane, 24 bits and the FourCC as its compression
            // value; the other fields are zero.
            var bitmapInfoHeader = new BitmapInfoHeader((int)resolution.Width, (int)resolution.Height, 1, 24, (uint)fourCC, 0, 0, 0, 0, 0);
            // The source and target rectangles both cover the whole frame.
            var rect = new Rect(0, 0, (int)resolution.Width, (int)resolution.Height);
            var videoInfoHeader2 = new VideoInfoHeader2(rect, rect, 0, 0, averageTimePerFrame, 0, 0,
                pictureAspectRatio.Horizontal, pictureAspectRatio.Vertical, 0, bitmapInfoHeader);
            var videoInfo = new Mpeg2VideoInfo(videoInfoHeader2, 0, 0, 0, 0, new ByteArraySpan(sequenceHeader));

            var internalType = new InternalTelvonexMediaType(DirectShowDefinitions.MediaTypeVideo, SubtypeOf(fourCC), false, true, 0,
                DirectShowDefinitions.FormatMpeg2Video, videoInfo.StructureSize);
            // The buffer is sized exactly for the media type beginning plus the MPEG2VIDEOINFO
            // structure, and the beginning is written before the format block.
            var data = new byte[InternalTelvonexMediaType.BeginningSize + internalType.FormatSize];
            var writer = new ByteSequenceWriter(data);
            internalType.WriteTelvonexMediaTypeBeginning(writer);
            videoInfo.Serialize(writer);
            return new TelvonexMediaType(MajorFormat.Video, data);
        }

        private static (FourCC, Mpeg2VideoInfo) ReadVideoType(TelvonexMediaType videoType)
        {
            if (videoType.MajorFormat != MajorFormat.Video)
            {
                throw new GeneralMediaException($"Not a video media type: {videoType.MajorFormat}");
            }

            var reader = new ByteSequenceReader(videoType.MediaTypeData);
            var internalType = InternalTelvonexMediaType.ReadTelvonexMediaTypeBeginning(reader);
            // Only a video media type with the MPEG-2 video format block is accepted; anything
            // else throws GeneralMediaException.
            if (internalType.MediaType != DirectShowDefinitions.MediaTypeVideo || internalType.FormatType != DirectShowDefinitions.FormatMpeg2Video)
            {
                throw new GeneralMediaException($"Invalid video media type: {internalType.MediaType} {internalType.FormatType}");
            }

            // SubtypeOf put the FourCC in the first four bytes of the subtype GUID, so reading
            // those bytes as a uint recovers it.
            var fourCC = (FourCC)BitConverter.ToUInt32(internalType.MediaSubtype.ToByteArray(), 0);
            return (fourCC, Mpeg2VideoInfo.Deserialize(reader));
        }

        /// <summary>
        /// Returns null for MJPEG and Unknown, since they carry no configuration; AV1 gets a null
        /// second argument.
        /// </summary>
        private static IVideoConfigurationData GetConfigurationData(VideoEncoding encoding, ByteArraySpan sequenceHeader)
        {
            switch (encoding)
            {
                case VideoEncoding.H264:
                    return H264ConfigurationService.GetH264Configuration(SplitLengthPrefixedSets(sequenceHeader)).H264ConfigurationData;
                case VideoEncoding.H265:
                    return H265ConfigurationService.GetH265Configuration(SplitLengthPrefixedSets(sequenceHeader)).ConfigurationData;
                case VideoEncoding.Mpeg4:
                    return new Mpeg4ConfigurationData(sequenceHeader);
                case VideoEncoding.Av1:
                    return new Av1ConfigurationData(new DataSpan(sequenceHeader), null);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the DirectShow FourCC-based subtype: the FourCC as the GUID's first 32 bits,
        /// followed by the fixed base GUID tail.
        /// </summary>
        private static Guid SubtypeOf(FourCC fourCC) =>
            new Guid((uint)fourCC, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);

        /// <summary>
        /// Each set is written as a 2-byte big-endian length followed by its bytes; for example, a
        /// 300-byte set begins 0x01 0x2C, and an empty list gives an empty array.
        /// </summary>
        private static byte[] GetLengthPrefixedSets(IReadOnlyList<DataSpan> parameterSets)
        {
            var result = new List<byte>();
            foreach (var set in parameterSets)
            {
                result.Add((byte)(set.Length >> 8));
                result.Add((byte)set.Length);
                result.AddRange(set.ToByteArray());
            }

            return result.ToArray();
        }

        /// <summary>
        /// Reverses GetLengthPrefixedSets by reading lengths while at least two bytes remain, so a
        /// lone trailing byte is ignored and an empty header gives no sets. A length that runs past
        /// the end throws GeneralMediaException. The returned spans point into the copied array.
        /// </summary>
        private static IReadOnlyList<DataSpan> SplitLengthPrefixedSets(ByteArraySpan sequenceHeader)
        {
            var data = sequenceHeader.ToArray();
            var sets = new List<DataSpan>();
            var position = 0;
            while (position + 2 <= data.Length)
            {
                var length = data[position] << 8 | data[position + 1];
                position += 2;
                if (position + length > data.Length)
                {
                    throw new GeneralMediaException("Invalid parameter set length in video media type.");
                }

                sets.Add(new DataSpan(data, (uint)position, (uint)length));
                position += length;
            }

            return sets;
        }
    }
}
