/*
 * Rewrites media-type frames so H.264 and H.265 video carries the configured target subtypes, and
 * rewrites the NAL unit prefixes of the video frames that follow to match. Write sends each frame
 * by major format: media-type frames go to WriteMediaType, video frames go to WriteVideo, and
 * everything else passes straight on. When WriteMediaType finds that a conversion is needed,
 * GetConvertedVideoType records the source and target prefix formats in two shared fields.
 * WriteVideo then re-frames every later video frame from the source format to the target format
 * until a media-type frame that needs no conversion clears those fields. Write asserts that Output
 * has been set, and Output can be assigned only once.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;

namespace Telvonex.MediaStreaming;

public class MediaTypeConversionFilter : IWriteFilter<MediaFrame> {
    private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

    /// <summary>
    /// Target subtypes for H.264 and H.265 output; a stream already in the matching subtype is left
    /// unconverted.
    /// </summary>
    private readonly DirectShowMediaSubtype h264MediaSubtype;
    private readonly DirectShowMediaSubtype h265MediaSubtype;

    private IWriteFilter<MediaFrame> output;

    /// <summary>
    /// Both are set by GetConvertedVideoType, and cleared by WriteMediaType, always together. While they are null, video
    /// frames pass through unchanged.
    /// </summary>
    private NalUnitPrefixFormat? sourceNalUnitPrefixFormat = null;
    private NalUnitPrefixFormat? targetNalUnitPrefixFormat = null;

    /// <summary>
    /// Resolves the media type service through TypeResolver; the subtypes default to H264 and Hevc.
    /// </summary>
    public MediaTypeConversionFilter(
        DirectShowMediaSubtype h264MediaSubtype = DirectShowMediaSubtype.H264,
        DirectShowMediaSubtype h265MediaSubtype = DirectShowMediaSubtype.Hevc)
        : this(
            TypeResolver.Resolve<ITelvonexMediaTypeService>(),
            h264MediaSubtype,
            h265MediaSubtype) {
    }

    private readonly ILog log = Log.Create();

    public MediaTypeConversionFilter(
        ITelvonexMediaTypeService telvonexMediaTypeService,
        DirectShowMediaSubtype h264MediaSubtype = DirectShowMediaSubtype.H264,
        DirectShowMediaSubtype h265MediaSubtype = DirectShowMediaSubtype.Hevc) {
        this.telvonexMediaTypeService = telvonexMediaTypeService;

        this.h264MediaSubtype = h264MediaSubtype;
        this.h265MediaSubtype = h265MediaSubtype;

        log.Debug($"Constructing, output subtypes: {DirectShowMediaSubtypeConverter.ToText(h264MediaSubtype)}, {DirectShowMediaSubtypeConverter.ToText(h265MediaSubtype)}");
    }

    public IWriteFilter<MediaFrame> Output {
        get => output;
        set {
            Parameter.RequiresNotNull(value, nameof(Output));

            // A second assignment fails this assertion, so the downstream filter is fixed once it
            // is chained.
            Asserter.Requires(output == null, "Output filter already set.");

            output = value;
        }
    }

    public void Start() {
        log.Debug("Start");

        output.Start();
    }

    public void Stop() {
        log.Debug("Stop");

        output.Stop();
    }

    public void Write(MediaFrame mediaItem) {
        Parameter.RequiresNotNull(mediaItem, nameof(Write));
        Asserter.Requires(output != null, "Output has not been set.");

        log.Trace(mediaItem);

        // Media-type frames must arrive before the video they describe, because they decide
        // whether later video frames are re-framed.
        switch (mediaItem.MajorFormat) {
            case MajorFormat.Video:
                WriteVideo(mediaItem);
                break;
            case MajorFormat.MediaType:
                WriteMediaType(mediaItem);
                break;
            default:
                output.Write(mediaItem);
                break;
        }
    }

    /// <summary>
    /// Nests the downstream filter's info, so Output must be set before this is called.
    /// </summary>
    public FilterInfo GetFilterInfo() =>
        new(nameof(MediaTypeConversionFilter), GetHashCode(), new Dictionary<string, string> {
            { nameof(h264MediaSubtype), h264MediaSubtype.ToString() },
            { nameof(h265MediaSubtype), h265MediaSubtype.ToString() },
        }, Output.GetFilterInfo());

    private void WriteMediaType(MediaFrame mediaItem) {
        var mediaTypes = telvonexMediaTypeService.GetMediaTypes(mediaItem);

        var videoType = telvonexMediaTypeService.TryGetVideoType(mediaTypes);
        var audioType = telvonexMediaTypeService.TryGetAudioType(mediaTypes);

        var newVideoType = videoType == null
            ? null
            : GetConvertedVideoType(videoType);
        // Covers both a media type without video and video that needs no conversion; the original
        // frame goes on unchanged.
        if (newVideoType == null) {
            sourceNalUnitPrefixFormat = null;
            targetNalUnitPrefixFormat = null;
            output.Write(mediaItem);
            return;
        }

        // Only the converted video type and, if present, the audio type go into the new frame, in
        // that order.
        var newMediaTypes = audioType == null
            ? new[] { newVideoType }
            : new[] { newVideoType, audioType };

        // The incoming media-type frame is replaced by one built from the new types and is not
        // forwarded itself.
        var newMediaItem = telvonexMediaTypeService.CreateMediaTypeFrame(newMediaTypes);
        output.Write(newMediaItem);
    }

    private TelvonexMediaType GetConvertedVideoType(TelvonexMediaType videoType) {
        var videoInformation = telvonexMediaTypeService.GetVideoInformation(videoType);

        // Other encodings, and H.264 or H.265 already in the target subtype, reach the final
        // return null.
        switch (videoInformation.VideoEncoding) {
            case VideoEncoding.H264:
                if (videoInformation.DirectShowMediaSubtype != h264MediaSubtype) {
                    // The new type keeps the source's parameter sets and frame rate and changes
                    // only the subtype.
                    var configurationData = (H264ConfigurationData)videoInformation.ConfigurationData!;

                    // For example, a source FourCC of Avc1 gives FourByteLengthField; if the
                    // target subtype's FourCC is H264, the target is ThreeByteStartCode.
                    sourceNalUnitPrefixFormat = NalUnitPrefixService.GetNalUnitPrefixFormat(videoInformation.FourCC);
                    targetNalUnitPrefixFormat = NalUnitPrefixService.GetNalUnitPrefixFormat(h264MediaSubtype.ToFourCC());

                    return telvonexMediaTypeService.CreateH264VideoType(
                        configurationData.ParameterSets,
                        videoInformation.FrameRate,
                        h264MediaSubtype);
                }

                break;

            case VideoEncoding.H265:
                if (videoInformation.DirectShowMediaSubtype != h265MediaSubtype) {
                    var configurationData = (H265ConfigurationData)videoInformation.ConfigurationData!;

                    sourceNalUnitPrefixFormat = NalUnitPrefixService.GetNalUnitPrefixFormat(videoInformation.FourCC);
                    targetNalUnitPrefixFormat = NalUnitPrefixService.GetNalUnitPrefixFormat(h265MediaSubtype.ToFourCC());

                    return telvonexMediaTypeService.CreateH265VideoType(
                        configurationData.ParameterSets,
                        videoInformation.FrameRate,
                        h265MediaSubtype);
                }
                break;
        }

        return null;
    }

    private void WriteVideo(MediaFrame mediaItem) {
        MediaFrame writeMediaItem;

        if (targetNalUnitPrefixFormat != null) {
            Asserter.Requires(sourceNalUnitPrefixFormat != null);

            // Throws GeneralMediaException if the frame data cannot be split in the source prefix
            // format.
            var nalUnits = NalUnitPrefixService.GetNalUnits(
                mediaItem.Data,
                sourceNalUnitPrefixFormat.Value);

            var frameData = NalUnitPrefixService.ToPrefixedData(nalUnits, targetNalUnitPrefixFormat.Value);

            // Only the payload changes; the format, frame type, pre-roll and start time are
            // copied.
            writeMediaItem = new MediaFrame(
                mediaItem.MajorFormat, mediaItem.FrameType, mediaItem.PreRoll, mediaItem.StartTime, frameData);
        } else {
            writeMediaItem = mediaItem;
        }

        output.Write(writeMediaItem);
    }
}
