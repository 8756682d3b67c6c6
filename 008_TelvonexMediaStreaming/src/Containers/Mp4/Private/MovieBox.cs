/*
 * Represents the 'moov' box: one movie header, an optional movie extends box and one or more track
 * boxes, sized and serialized in that order. Deserialize builds it from a sequence of child boxes,
 * skipping user data and meta boxes and rejecting unknown ones. CreateMovieInfoBox picks the first
 * video track and the first sound track, if any. It derives the video conversion information from
 * the video track's first sample entry, plus a default frame rate when a matching track extends
 * entry exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Codecs.Aac;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private {
    /// <summary>
    /// BoxType 'moov'. <br/>
    /// Container for all the meta-data. <br/>
    /// <br/>
    /// Container: File<br/>
    /// Mandatory: Yes<br/>
    /// Quantity: Exactly one<br/>
    /// </summary>
    internal class MovieBox : BaseBox
    {
        /// <summary>
        /// Rejects a null header, a null track list or an empty list; the extends box may be null.
        /// </summary>
        public MovieBox(MovieHeaderBox movieHeaderBox, MovieExtendsBox movieExtendsBox,
            IReadOnlyList<TrackBox> trackBoxes)
        {
            Parameter.RequiresNotNull(movieHeaderBox);
            Parameter.RequiresNotNull(trackBoxes);
            Parameter.Requires(trackBoxes.Count >= 1);

            MovieHeaderBox = movieHeaderBox;
            MovieExtendsBox = movieExtendsBox;
            TrackBoxes = trackBoxes;
        }

        /// <summary>
        /// BoxType: 'mvhd'. <br/>
        /// This box defines overall information, which is media-independent. <br/>
        /// <br/>
        /// Container: MovieBox<br/>
        /// Mandatory: Yes<br/>
        /// Quantity: Exactly one<br/>
        /// </summary>
        public MovieHeaderBox MovieHeaderBox { get; }

        /// <summary>
        /// Presence of this BoxType indicates that the file MAY contain movie fragments. The file shall satisfy the
        /// requirements for a fragmented file as described in Annex A (anything other than dynamic switching changes the
        /// content and therefore is what thiswhat the spec define under AVC fragment profile). It MAY contain one or
        /// more movie fragments. See 8.8 for details.
        /// </summary>
        public MovieExtendsBox MovieExtendsBox { get; }

        /// <summary>
        /// BoxType: sequence of trak boxes. <br/>
        /// Each box defines a single track of the presentation. <br/>
        /// <br/>
        /// Container: MovieBox<br/>
        /// Mandatory: Yes<br/>
        /// Quantity: One or more. <br/>
        /// </summary>
        public IReadOnlyList<TrackBox> TrackBoxes { get; }

        public override UInt64 Size
        {
            get
            {
                // Aggregate starts from zero and adds every track; a missing extends box adds
                // nothing.
                return base.Size + MovieHeaderBox.Size + (MovieExtendsBox?.Size ?? 0) +
                       TrackBoxes.Aggregate((UInt64) 0, (a, b) => a + b.Size);
            }
        }

        public override BoxType Type => BoxType.MovieType;

        /// <summary>
        /// Writes the header, then the optional extends box, then the tracks in list order.
        /// </summary>
        public override void Serialize(ByteSequenceWriter target)
        {
            // An update of the Box size will break things, so ensure we can write all data.
            target.ThrowIfNotEnoughBytesAvailable(Size);

            base.Serialize(target);
            MovieHeaderBox.Serialize(target);
            MovieExtendsBox?.Serialize(target);
            foreach (TrackBox trackBox in TrackBoxes)
            {
                trackBox.Serialize(target);
            }
        }

        /// <summary>
        /// LINQ First is used for video, so a movie without a video handler track throws
        /// InvalidOperationException, while a missing sound track leaves audio null. targetFourCCs
        /// only reach the H264 and H265 paths.
        /// </summary>
        public MovieBoxInfo CreateMovieInfoBox(IReadOnlyList<FourCC> targetFourCCs)
        {
            TrackBox videoTrackBox =
                TrackBoxes.First(box => box.MediaBox.HandlerReferenceBox.HandlerType == HandlerType.Video);
            TrackBox audioTrackBox =
                TrackBoxes.FirstOrDefault(box => box.MediaBox.HandlerReferenceBox.HandlerType == HandlerType.Sound);

            VideoTypeConversionInformation videoTypeConversionInformation =
                GetVideoTypeInformation(MovieExtendsBox, videoTrackBox, targetFourCCs);

            return new MovieBoxInfo(videoTrackBox, audioTrackBox, videoTypeConversionInformation, this);
        }

        /// <summary>
        /// Reads child boxes until the sizes read reach contentDataSize. Each child's full BoxSize
        /// counts toward that total, and each parser consumes contentSize, the box size minus its
        /// header fields.
        /// </summary>
        public static MovieBox Deserialize(UInt64 contentDataSize, ProvideDataSpan dataProvider)
        {
            MovieHeaderBox movieHeaderBox = null;
            MovieExtendsBox movieExtendsBoxBox = null;
            List<TrackBox> trackBoxes = new List<TrackBox>();

            UInt64 sizeRead = 0;
            while (sizeRead < contentDataSize)
            {
                BaseBoxFields fields = BaseBoxFields.Deserialize(dataProvider);
                sizeRead += fields.BoxSize;
                UInt64 contentSize = fields.BoxSize - fields.FieldsSize;

                switch (fields.Type)
                {
                    case BoxType.MovieHeaderType:
                        movieHeaderBox = MovieHeaderBox.Deserialize(contentSize, dataProvider);
                        break;

                    case BoxType.TrackType:
                        TrackBox trackBox = TrackBox.Deserialize(contentSize, dataProvider);
                        trackBoxes.Add(trackBox);
                        break;

                    case BoxType.MovieExtendsType:
                        // The extends box is parsed from a span holding exactly its content bytes.
                        movieExtendsBoxBox = MovieExtendsBox.Deserialize(dataProvider(contentSize).ToByteArraySpan());
                        break;

                    case BoxType.UserDataType:
                    case BoxType.MetaType:
                        // User data and meta content is read and discarded, so the provider is
                        // positioned at the next box.
                        dataProvider(contentSize);
                        break;

                    default:
                        throw new GeneralMediaException($"Unexpected box type: {fields.Type}");
                }
            }

            // Only the header and at least one track are required; the extends box stays null when
            // absent.
            ThrowIfMissingBox(movieHeaderBox, BoxType.MovieHeaderType);

            if (trackBoxes.Count == 0)
            {
                throw new GeneralMediaException("No track boxes found.");
            }

            return new MovieBox(movieHeaderBox, movieExtendsBoxBox, trackBoxes);
        }

        /// <summary>
        /// Chooses a converter by the type of the video track's first sample entry. A track with no
        /// entries, or with an entry of any other type, throws.
        /// </summary>
        private static VideoTypeConversionInformation GetVideoTypeInformation(
            MovieExtendsBox movieExtendsBox, TrackBox videoTrackBox, IReadOnlyList<FourCC> targetFourCCs)
        {
            double? defaultFrameRate = GetDefaultFrameRate(videoTrackBox, movieExtendsBox);

            switch (videoTrackBox.MediaBox.MediaInformationBox.SampleTableBox.SampleDescriptionBox.SampleEntries
                .FirstOrDefault())
            {
                case H264.AvcSampleEntry avcSampleEntry:
                    return VideoTypeConversionInformationService.CreateH264VideoTypeInformation(
                        avcSampleEntry.AvcConfigurationBox.AvcDecoderConfigurationRecord, defaultFrameRate,
                        targetFourCCs);

                case H265.HevcSampleEntry hevcSampleEntry:
                    return VideoTypeConversionInformationService.CreateH265VideoTypeInformation(
                        hevcSampleEntry.HevcConfigurationBox.HevcDecoderConfigurationRecord, defaultFrameRate,
                        targetFourCCs);

                case Mp4VisualSampleEntry videoSampleEntry:
                    return GetMp4VisualVideoTypeInformation(videoSampleEntry, defaultFrameRate);

                // AV1 uses the configuration record payload and the entry's dimensions, and sets
                // both prefix formats to None.
                case Av1.Av1SampleEntry av1SampleEntry:
                    return new VideoTypeConversionInformation(
                        VideoMediaTypeService.CreateAv1VideoType(
                            av1SampleEntry.Av1ConfigurationBox.Av1DecoderConfigurationRecord.Payload,
                            av1SampleEntry.Width, av1SampleEntry.Height), NalUnitPrefixFormat.None,
                        NalUnitPrefixFormat.None);
            }

            throw new GeneralMediaException("Found unsupported video encoding in MP4 container.");
        }

        /// <summary>
        /// Dispatches on the ES descriptor's ObjectTypeIndication. MPEG-4 video reads its
        /// configuration from the decoder specific info. JPEG uses the entry's width, height and
        /// optional pixel aspect ratio.
        /// </summary>
        private static VideoTypeConversionInformation GetMp4VisualVideoTypeInformation(
            Mp4VisualSampleEntry mp4VisualSampleEntry, double? defaultFrameRate)
        {
            DecoderConfigDescriptor decoderConfigDescriptor =
                mp4VisualSampleEntry.ElementaryStreamDescriptorBox.ESDescriptor.DecoderConfigDescriptor;

            switch (decoderConfigDescriptor.ObjectTypeIndication)
            {
                case ObjectTypeIndication.Mp4Video:
                    // The cast throws InvalidCastException if the decoder specific info is of
                    // another type.
                    var visualDecoderSpecificInfo = (Mp4VisualDecoderSpecificInfo) decoderConfigDescriptor.DecoderSpecificInfo;
                    return VideoTypeConversionInformationService.CreateMpeg4Part2VideoTypeInformation(
                        visualDecoderSpecificInfo.ConfigurationData, defaultFrameRate);

                case ObjectTypeIndication.JpegVideo:
                    return VideoTypeConversionInformationService.CreateMjpegVideoTypeInformation(
                        new Resolution(mp4VisualSampleEntry.Width, mp4VisualSampleEntry.Height),
                        mp4VisualSampleEntry.PixelAspectRatioBox?.ToAspectRatio(),
                        defaultFrameRate);
            }

            throw new GeneralMediaException(
                $"Found unsupported video encoding in MP4 Video Sample Entry: {decoderConfigDescriptor.ObjectTypeIndication}");
        }

        /// <summary>
        /// Example: a media timescale of 90000 and a default sample duration of 3000 give 30.0
        /// frames per second. Without an extends box, or without an entry for this track id, the
        /// result is null.
        /// </summary>
        private static double? GetDefaultFrameRate(TrackBox videoTrackBox, MovieExtendsBox movieExtendsBox)
        {
            // Only the video track's own track extends entry is used. A zero duration yields no
            // frame rate instead of dividing by zero.
            uint? defaultSampleDuration = movieExtendsBox?.TrackExtendsBoxes.FirstOrDefault(box => box.TrackId == videoTrackBox.TrackHeaderBox.TrackId)?.DefaultSampleDuration;
            if (defaultSampleDuration.HasValue && defaultSampleDuration != 0)
            {
                return (double) videoTrackBox.MediaBox.MediaHeaderBox.Timescale / defaultSampleDuration.Value;
            }

            return null;
        }
    }
}
