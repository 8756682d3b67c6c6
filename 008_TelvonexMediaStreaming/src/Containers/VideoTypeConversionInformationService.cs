/*
 * Builds the video conversion information for a container track. Each public method makes a media
 * type through VideoMediaTypeService and then calls Create, which adds the video information
 * derived from that type plus a source and a target NAL unit prefix format. For H.264 and H.265,
 * the target format follows the FourCC picked from the caller's targets. MPEG-4 Part 2, MJPEG and
 * AV1 use None on both sides, so no prefix conversion is implied.
 */
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.Private;

namespace Telvonex.MediaStreaming.Containers
{
    /// <summary>
    /// Makes the video media type of a container track from its codec configuration. H.264 and
    /// H.265 tracks are handed on with the FourCC chosen from the target FourCCs (start codes for
    /// H264/HEVC, 4-byte lengths for AVC1/HVC1); their samples carry the record's length prefix.
    /// </summary>
    internal static class VideoTypeConversionInformationService
    {
        public static VideoTypeConversionInformation CreateH264VideoTypeInformation(AvcDecoderConfigurationRecord record,
            double? defaultFrameRate, IReadOnlyList<FourCC> targetFourCCs)
        {
            var fourCC = FourCCService.GetH264FourCC(targetFourCCs);
            // The sequence parameter sets come before the picture parameter sets in the array that
            // the media type is built from.
            var parameterSets = record.SequenceParameterSets.Concat(record.PictureParameterSets).ToArray();
            var mediaType = VideoMediaTypeService.CreateH264VideoType(parameterSets, defaultFrameRate, fourCC);
            // The source prefix format is what the record declares, and the target comes from the
            // chosen FourCC; the pair records what sample conversion is needed.
            return Create(mediaType, record.NalUnitPrefixFormat, NalUnitPrefixService.GetNalUnitPrefixFormat(fourCC));
        }

        public static VideoTypeConversionInformation CreateH265VideoTypeInformation(HevcDecoderConfigurationRecord record,
            double? defaultFrameRate, IReadOnlyList<FourCC> targetFourCCs)
        {
            var fourCC = FourCCService.GetH265FourCC(targetFourCCs);
            // Parameter sets are ordered VPS, then SPS, then PPS.
            var parameterSets = record.VpsNalUnits.Concat(record.SpsNalUnits).Concat(record.PpsNalUnits).ToArray();
            var mediaType = VideoMediaTypeService.CreateH265VideoType(parameterSets, defaultFrameRate, fourCC);
            return Create(mediaType, record.NalUnitPrefixFormat, NalUnitPrefixService.GetNalUnitPrefixFormat(fourCC));
        }

        public static VideoTypeConversionInformation CreateMpeg4Part2VideoTypeInformation(DataSpan configurationData, double? defaultFrameRate)
        {
            return Create(VideoMediaTypeService.CreateMpeg4Part2VideoType(configurationData, defaultFrameRate), NalUnitPrefixFormat.None, NalUnitPrefixFormat.None);
        }

        public static VideoTypeConversionInformation CreateMjpegVideoTypeInformation(Resolution resolution, AspectRatio? pixelAspectRatio, double? defaultFrameRate)
        {
            // When no pixel aspect ratio is given, pixels are taken as square, so the picture
            // ratio is just width to height.
            var pixel = pixelAspectRatio ?? new AspectRatio(1, 1);
            // Picture ratio is resolution times pixel ratio; e.g. 720x576 with pixels 16:15 gives
            // 11520:8640 before Abbreviate is applied.
            var picture = new AspectRatio(resolution.Width * pixel.Horizontal, resolution.Height * pixel.Vertical).Abbreviate();
            return Create(VideoMediaTypeService.CreateMjpegVideoType(resolution, picture, defaultFrameRate), NalUnitPrefixFormat.None, NalUnitPrefixFormat.None);
        }

        public static VideoTypeConversionInformation CreateAv1VideoTypeInformation(DataSpan codecPrivate, uint width, uint height, double? defaultFrameRate)
        {
            return Create(VideoMediaTypeService.CreateAv1VideoType(codecPrivate, width, height, defaultFrameRate), NalUnitPrefixFormat.None, NalUnitPrefixFormat.None);
        }

        private static VideoTypeConversionInformation Create(TelvonexMediaType mediaType, NalUnitPrefixFormat source, NalUnitPrefixFormat target)
        {
            // The video information is derived from the same media type, so the two always
            // describe one format.
            return new VideoTypeConversionInformation(mediaType, VideoMediaTypeService.GetVideoInformation(mediaType), source, target);
        }
    }
}
