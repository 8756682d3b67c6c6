/*
 * Reads lists of media types from a media type frame or from serialized array data in several byte
 * forms, and packs one type or a list back into a frame. It also builds media types for each
 * supported video, audio and metadata codec. From a type or a list it derives video, audio,
 * application data and overall media information, plus a frame reorder buffer count. The TryGet
 * methods pick the first type of one kind out of a list, so callers usually get the list first and
 * then pass it on.
 */
namespace Telvonex.MediaStreaming;

public interface ITelvonexMediaTypeService
{
    IReadOnlyList<TelvonexMediaType> GetMediaTypes(MediaFrame mediaTypeFrame);

    IReadOnlyList<TelvonexMediaType> GetMediaTypes(DataSpan mediaTypeArrayData);

    IReadOnlyList<TelvonexMediaType> GetMediaTypes(IReadOnlyList<byte> mediaTypeArrayData);

    IReadOnlyList<TelvonexMediaType> GetMediaTypes(byte[] mediaTypeArrayData);

    TelvonexMediaType TryGetVideoType(IReadOnlyList<TelvonexMediaType> mediaTypes);

    TelvonexMediaType TryGetAudioType(IReadOnlyList<TelvonexMediaType> mediaTypes);

    TelvonexMediaType TryGetApplicationDataType(IReadOnlyList<TelvonexMediaType> mediaTypes);

    MediaFrame CreateMediaTypeFrame(TelvonexMediaType mediaType);

    MediaFrame CreateMediaTypeFrame(IReadOnlyList<TelvonexMediaType> mediaTypes);

    TelvonexMediaType CreateMjpegVideoType(
        Resolution resolution,
        AspectRatio? pixelAspectRatio = null,
        double? frameRate = null);

    /// <summary>
    /// Takes the aspect ratio of the whole picture, whereas CreateMjpegVideoType takes an optional
    /// pixel aspect ratio.
    /// </summary>
    TelvonexMediaType CreateMjpegVideoTypeWithPictureAspectRatio(
        Resolution resolution,
        AspectRatio pictureAspectRatio,
        double? frameRate = null);

    /// <summary>
    /// Parameter sets arrive as raw byte lists here. The DataSpan overload also accepts a
    /// DirectShow subtype, defaulting to H264, and an aspect ratio override.
    /// </summary>
    TelvonexMediaType CreateH264VideoType(IReadOnlyList<IReadOnlyList<byte>> parameterSets, double? frameRate = null);

    TelvonexMediaType CreateH264VideoType(
        IReadOnlyList<DataSpan> parameterSets,
        double? frameRate = null,
        DirectShowMediaSubtype mediaSubtype = DefaultDirectShowMediaSubtype.H264,
        AspectRatio? overrideAspectRatio = null);

    /// <summary>
    /// Three overloads: separate VPS, SPS and PPS lists as bytes or as spans, or one mixed list of
    /// spans with a subtype defaulting to Hevc.
    /// </summary>
    TelvonexMediaType CreateH265VideoType(
        IReadOnlyList<IReadOnlyList<byte>> vpsList,
        IReadOnlyList<IReadOnlyList<byte>> spsList,
        IReadOnlyList<IReadOnlyList<byte>> ppsList,
        double? frameRate = null);

    TelvonexMediaType CreateH265VideoType(
        IReadOnlyList<DataSpan> vpsList,
        IReadOnlyList<DataSpan> spsList,
        IReadOnlyList<DataSpan> ppsList,
        double? frameRate = null);

    TelvonexMediaType CreateH265VideoType(
        IReadOnlyList<DataSpan> parameterSets,
        double? frameRate = null,
        DirectShowMediaSubtype mediaSubtype = DefaultDirectShowMediaSubtype.H265);

    TelvonexMediaType CreateMpeg4Part2VideoType(DataSpan configurationData, double? frameRate = null);

    TelvonexMediaType CreateMpeg4Part2VideoType(IReadOnlyList<byte> configurationData, double? frameRate = null);

    TelvonexMediaType CreateG711AudioType();

    TelvonexMediaType CreateG726AudioType(uint bitrate);

    TelvonexMediaType CreateTelvonexMulaw128AudioType();

    TelvonexMediaType CreateAacAudioType(byte channels, uint bitrate, uint sampleFrequency);

    TelvonexMediaType CreateOnvifMetadataType(TransformationMatrix matrix);

    TelvonexMediaType GetVideoTypeWithRepairedSequenceHeader(TelvonexMediaType videoType);

    VideoInformation GetVideoInformation(TelvonexMediaType videoType);

    /// <summary>
    /// Nullable result, unlike GetVideoInformation, which requires a video type to be passed.
    /// </summary>
    VideoInformation? TryGetVideoInformation(IReadOnlyList<TelvonexMediaType> mediaTypes);

    VideoInformation? TryGetVideoInformation(MediaFrame mediaTypeFrame);

    AudioInformation GetAudioInformation(TelvonexMediaType audioType);

    AudioInformation? TryGetAudioInformation(IReadOnlyList<TelvonexMediaType> mediaTypes);

    ApplicationDataInformation GetApplicationDataInformation(TelvonexMediaType applicationDataType);

    /// <summary>
    /// Declared non-nullable, unlike the other TryGet information methods.
    /// </summary>
    ApplicationDataInformation TryGetApplicationDataInformation(IReadOnlyList<TelvonexMediaType> mediaTypes);

    MediaInformation GetMediaInformation(MediaFrame mediaTypeFrame);

    MediaInformation GetMediaInformation(IReadOnlyList<byte> mediaTypeArrayData);

    MediaInformation GetMediaInformation(IReadOnlyList<TelvonexMediaType> mediaTypes);

    /// <summary>
    /// Either overload takes the same types: a frame that carries them, or the list itself.
    /// </summary>
    ulong GetFrameReorderBufferCount(MediaFrame mediaTypeFrame);

    ulong GetFrameReorderBufferCount(IReadOnlyList<TelvonexMediaType> mediaTypes);
}
