/*
 * Parses, sizes and writes the movie-level container: one movie header, an optional movie extends
 * box and one or more track boxes. Deserialize reads child headers from a shared provider and
 * parses the known children. It skips meta and user-data payloads, and it requires a movie header
 * and at least one track. CreateMovieInfoBox picks the first video track and the first sound track
 * by handler type. It derives the video conversion details from the video track's first sample
 * entry, using a default frame rate built from the matching track extends entry and the media
 * timescale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Object containing all the metadata of the media in a fragmented Mp4 file. No media data required by the receiver is contained in this box.
    /// Status: <see cref="BoxStatus.Read"/>
    /// </summary>
    internal class MovieBox : BaseBox
    {
        public MovieBox(MovieHeaderBox movieHeaderBox, MovieExtendsBox movieExtendsBox,
            IReadOnlyList<TrackBox> trackBoxes)
        {
            Parameter.RequiresNotNull(movieHeaderBox, nameof(movieHeaderBox));
            Parameter.RequiresNotNull(trackBoxes, nameof(trackBoxes));
            // Deserialize checks the same rule earlier, so parsed input that has no tracks fails
            // with a MediaException before reaching this point.
            Parameter.Requires(trackBoxes.Count >= 1);
            MovieHeaderBox = movieHeaderBox;
            MovieExtendsBox = movieExtendsBox;
            TrackBoxes = trackBoxes;
        }

        public MovieHeaderBox MovieHeaderBox { get; }

        public MovieExtendsBox MovieExtendsBox { get; }

        public IReadOnlyList<TrackBox> TrackBoxes { get; }

        /// <summary>
        /// An absent extends box adds 0, which matches Serialize skipping it when it is null.
        /// </summary>
        public override ulong Size =>
            base.Size + MovieHeaderBox.Size + (MovieExtendsBox?.Size ?? 0UL) +
            TrackBoxes.Aggregate(0UL, (a, b) => a + b.Size);

        public override BoxType Type => BoxType.MovieType;

        public override void Serialize(ByteSequenceWriter target)
        {
            // Checking room for the whole Size first makes a short buffer fail before any part of
            // the box is written.
            target.ThrowIfNotEnoughBytesAvailable(Size);
            base.Serialize(target);
            MovieHeaderBox.Serialize(target);
            MovieExtendsBox?.Serialize(target);
            foreach (TrackBox b in TrackBoxes)
            {
                b.Serialize(target);
            }
        }

        public MovieBoxInfo CreateMovieInfoBox(IReadOnlyList<FourCC> targetFourCCs)
        {
            // First throws when no track has a video handler, so a movie without video cannot
            // produce info; a missing sound track simply gives null.
            TrackBox videoTrackBox =
                TrackBoxes.First(box => box.MediaBox.HandlerReferenceBox.HandlerType == HandlerType.Video);
            TrackBox soundTrackBox =
                TrackBoxes.FirstOrDefault(box => box.MediaBox.HandlerReferenceBox.HandlerType == HandlerType.Sound);
            VideoTypeConversionInformation videoTypeInformation =
                GetVideoTypeInformation(MovieExtendsBox, videoTrackBox, targetFourCCs);

            return new MovieBoxInfo(videoTrackBox, soundTrackBox, videoTypeInformation, this);
        }

        public static MovieBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
        {
            MovieHeaderBox movieHeaderBox = null;
            MovieExtendsBox movieExtendsBox = null;
            List<TrackBox> trackBoxes = new List<TrackBox>();

            ulong bytesRead = 0;
            // bytesRead adds each child's whole declared size, header included, until it reaches
            // contentDataSize.
            while (bytesRead < contentDataSize)
            {
                BaseBoxFields baseBoxFields = BaseBoxFields.Deserialize(dataProvider);
                // Zero or sub-header sizes are rejected before the unsigned subtraction that
                // computes payloadSize.
                if (baseBoxFields.BoxSize < baseBoxFields.FieldsSize || baseBoxFields.BoxSize == 0)
                {
                    throw new MediaException("Invalid box size: {0}", baseBoxFields.BoxSize);
                }

                bytesRead += baseBoxFields.BoxSize;
                ulong payloadSize = baseBoxFields.BoxSize - baseBoxFields.FieldsSize;
                switch (baseBoxFields.Type)
                {
                    case BoxType.MovieHeaderType:
                        movieHeaderBox = MovieHeaderBox.Deserialize(payloadSize, dataProvider);
                        break;
                    // Track boxes accumulate in file order, while a repeated movie header or
                    // extends box replaces the earlier one.
                    case BoxType.TrackType:
                        TrackBox trackBox = TrackBox.Deserialize(payloadSize, dataProvider);
                        trackBoxes.Add(trackBox);
                        break;
                    case BoxType.MovieExtendsType:
                        // The extends box is parsed from a contiguous byte span of its payload,
                        // whereas the other children read from the provider themselves.
                        movieExtendsBox = MovieExtendsBox.Deserialize(dataProvider(payloadSize).ToByteArraySpan());
                        break;
                    case BoxType.MetaType:
                    case BoxType.UserDataType:
                        // not implemented
                        dataProvider(payloadSize);
                        break;
                    default:
                        throw new MediaException("Unexpected box type: {0}", baseBoxFields.Type);
                }
            }

            ThrowIfMissingBox(movieHeaderBox, BoxType.MovieHeaderType);
            if (trackBoxes.Count == 0)
            {
                throw new MediaException("No track boxes found.");
            }

            return new MovieBox(movieHeaderBox, movieExtendsBox, trackBoxes);
        }

        private static VideoTypeConversionInformation GetVideoTypeInformation(MovieExtendsBox movieExtendsBox,
            TrackBox videoTrackBox, IReadOnlyList<FourCC> targetFourCCs)
        {
            // Computed before the switch, so every supported encoding receives the same default
            // frame rate, or null.
            double? defaultFrameRate = GetDefaultFrameRate(videoTrackBox, movieExtendsBox);

            // Only the first sample entry of the video track is inspected; an empty list gives
            // null, which the default branch rejects.
            SampleEntry sampleEntry = videoTrackBox.MediaBox.MediaInformationBox.SampleTableBox.SampleDescriptionBox
                .SampleEntries
                .FirstOrDefault();
            switch (sampleEntry)
            {
                case AvcSampleEntry avcSampleEntry:
                    return VideoTypeConversionInformationService.CreateH264VideoTypeInformation(
                        avcSampleEntry.AvcConfigurationBox.AvcDecoderConfigurationRecord, defaultFrameRate,
                        targetFourCCs);
                case HevcSampleEntry hevcSampleEntry:
                    return VideoTypeConversionInformationService.CreateH265VideoTypeInformation(
                        hevcSampleEntry.HevcConfigurationBox.HevcDecoderConfigurationRecord, defaultFrameRate,
                        targetFourCCs);
                case Mp4VisualSampleEntry sampleEntryMp4Visual:
                    return GetMp4VisualVideoTypeInformation(sampleEntryMp4Visual, defaultFrameRate);
                default:
                    throw new MediaException("Found unsupported video encoding in MP4 container.");
            }
        }

        private static VideoTypeConversionInformation GetMp4VisualVideoTypeInformation(
            Mp4VisualSampleEntry mp4VisualSampleEntry, double? defaultFrameRate)
        {
            DecoderConfigDescriptor decoderConfigDescriptor =
                mp4VisualSampleEntry.ElementaryStreamDescriptorBox.ESDescriptor.DecoderConfigDescriptor;
            switch (decoderConfigDescriptor.ObjectTypeIndication)
            {
                case ObjectTypeIndication.Mp4Video:
                    // An Mp4Video object type is expected to carry Mp4VisualDecoderSpecificInfo;
                    // any other object there throws InvalidCastException at this cast.
                    Mp4VisualDecoderSpecificInfo decoderSpecificInfo =
                        (Mp4VisualDecoderSpecificInfo) decoderConfigDescriptor.DecoderSpecificInfo;
                    return VideoTypeConversionInformationService.CreateMpeg4Part2VideoTypeInformation(
                        decoderSpecificInfo.ConfigurationData, defaultFrameRate);
                case ObjectTypeIndication.JpegVideo:
                    // Motion JPEG takes its resolution from the sample entry's width and height,
                    // and its aspect ratio is null when there is no pixel aspect ratio box.
                    return VideoTypeConversionInformationService.CreateMjpegVideoTypeInformation(
                        new Resolution(mp4VisualSampleEntry.Width, mp4VisualSampleEntry.Height),
                        mp4VisualSampleEntry.PixelAspectRatioBox?.ToAspectRatio(),
                        defaultFrameRate);
                default:
                    throw new MediaException("Found unsupported video encoding in MP4 Video Sample Entry: {0}",
                        decoderConfigDescriptor.ObjectTypeIndication);
            }
        }

        private static double? GetDefaultFrameRate(TrackBox videoTrackBox, MovieExtendsBox movieExtendsBox)
        {
            // The video track's own track extends box gives the default sample duration.
            uint? trackExtendsBoxDefaultSampleDuration = movieExtendsBox
                ?.TrackExtendsBoxes
                .FirstOrDefault(box => box.TrackId == videoTrackBox.TrackHeaderBox.TrackId)
                ?.DefaultSampleDuration;
            // The rate is Timescale divided by the default sample duration; for example, 90000 /
            // 3000 gives 30.0. The result is null when there is no extends box, no entry for this
            // track ID, or a zero duration, which would otherwise give infinity.
            return trackExtendsBoxDefaultSampleDuration.HasValue &&
                   trackExtendsBoxDefaultSampleDuration.Value != 0
                ? videoTrackBox.MediaBox.MediaHeaderBox.Timescale / (double) trackExtendsBoxDefaultSampleDuration
                    .Value
                : (double?) null;
        }
    }
}
