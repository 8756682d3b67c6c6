/*
 * Converts between lists of media types and the media type frame, and answers questions about
 * those types. Every GetMediaTypes overload ends in the byte-array form. The information and
 * reorder-count methods rest on taking the first type of each major format. The create methods
 * adapt arguments such as byte lists, VPS/SPS/PPS lists, pixel aspect ratios and DirectShow
 * subtypes before passing them on. The class keeps no state, so its methods can be called in any
 * order and from several threads.
 */
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Private;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming;

/// <summary>
/// Creates and reads the part's media types, and the media type frame that carries them: a
/// little-endian count, then per type its major format (int32), its length (uint32) and its data.
/// The video, audio and application data types are built by their own services.
/// </summary>
public class TelvonexMediaTypeService : ITelvonexMediaTypeService
{
    public IReadOnlyList<TelvonexMediaType> GetMediaTypes(MediaFrame mediaTypeFrame)
    {
        // Rejects any other kind of frame before parsing, so that video or audio bytes are never
        // read as a type count.
        if (mediaTypeFrame.MajorFormat != MajorFormat.MediaType)
        {
            throw new GeneralMediaException($"Not a media type frame: {mediaTypeFrame.MajorFormat}");
        }

        return GetMediaTypes(mediaTypeFrame.Data);
    }

    public IReadOnlyList<TelvonexMediaType> GetMediaTypes(DataSpan mediaTypeArrayData) => GetMediaTypes(mediaTypeArrayData.ToByteArray());

    /// <summary>
    /// A byte[] passed as a list is used as it is; any other list is first copied with ToArray.
    /// </summary>
    public IReadOnlyList<TelvonexMediaType> GetMediaTypes(IReadOnlyList<byte> mediaTypeArrayData) => GetMediaTypes(mediaTypeArrayData as byte[] ?? mediaTypeArrayData.ToArray());

    public IReadOnlyList<TelvonexMediaType> GetMediaTypes(byte[] mediaTypeArrayData)
    {
        var reader = new ByteSequenceReader(new ByteArraySpan(mediaTypeArrayData));
        var count = LittleEndianDeserializer.DeserializeUInt32(reader);
        var mediaTypes = new List<TelvonexMediaType>();
        // One video type with 40 bytes of data takes 4 (count) + 4 (format) + 4 (length) + 40 = 52
        // bytes.
        for (var i = 0; i < count; i++)
        {
            var majorFormat = (MajorFormat)LittleEndianDeserializer.DeserializeInt32(reader);
            var length = LittleEndianDeserializer.DeserializeUInt32(reader);
            mediaTypes.Add(new TelvonexMediaType(majorFormat, reader.Read(length).ToByteArray()));
        }

        return mediaTypes;
    }

    /// <summary>
    /// The first type of the format wins; the result is null when the list has none.
    /// </summary>
    public TelvonexMediaType TryGetVideoType(IReadOnlyList<TelvonexMediaType> mediaTypes) => mediaTypes.FirstOrDefault(t => t.MajorFormat == MajorFormat.Video);

    public TelvonexMediaType TryGetAudioType(IReadOnlyList<TelvonexMediaType> mediaTypes) => mediaTypes.FirstOrDefault(t => t.MajorFormat == MajorFormat.Audio);

    public TelvonexMediaType TryGetApplicationDataType(IReadOnlyList<TelvonexMediaType> mediaTypes) => mediaTypes.FirstOrDefault(t => t.MajorFormat == MajorFormat.ApplicationData);

    public MediaFrame CreateMediaTypeFrame(TelvonexMediaType mediaType) => CreateMediaTypeFrame(new[] { mediaType });

    public MediaFrame CreateMediaTypeFrame(IReadOnlyList<TelvonexMediaType> mediaTypes)
    {
        // 4 bytes for the count plus, per type, 8 for format and length and then its data; types
        // of 40 and 16 bytes give 4 + 48 + 24 = 76 bytes.
        var size = 4 + mediaTypes.Sum(t => 8 + (int)t.MediaTypeData.Length);
        var data = new byte[size];
        var writer = new ByteSequenceWriter(data);
        LittleEndianSerializer.Serialize((uint)mediaTypes.Count, writer);
        foreach (var mediaType in mediaTypes)
        {
            LittleEndianSerializer.Serialize((int)mediaType.MajorFormat, writer);
            LittleEndianSerializer.Serialize(mediaType.MediaTypeData.Length, writer);
            writer.Write(mediaType.MediaTypeData.ToByteArray());
        }

        return new MediaFrame(MajorFormat.MediaType, true, false, DateTime.MinValue, data);
    }

    public TelvonexMediaType CreateMjpegVideoType(Resolution resolution, AspectRatio? pixelAspectRatio = null, double? frameRate = null)
    {
        // Square pixels are used when no pixel aspect ratio is given.
        var pixel = pixelAspectRatio ?? new AspectRatio(1, 1);
        // The picture ratio is the resolution scaled by the pixel ratio, then passed through
        // Abbreviate; 720×576 with 16:15 pixels gives 11520:8640, which is 4:3.
        var picture = new AspectRatio(resolution.Width * pixel.Horizontal, resolution.Height * pixel.Vertical).Abbreviate();
        return VideoMediaTypeService.CreateMjpegVideoType(resolution, picture, frameRate);
    }

    public TelvonexMediaType CreateMjpegVideoTypeWithPictureAspectRatio(Resolution resolution, AspectRatio pictureAspectRatio, double? frameRate = null) =>
        VideoMediaTypeService.CreateMjpegVideoType(resolution, pictureAspectRatio, frameRate);

    /// <summary>
    /// Each byte list becomes a DataSpan; the default H264 subtype is used and the aspect ratio is
    /// not overridden.
    /// </summary>
    public TelvonexMediaType CreateH264VideoType(IReadOnlyList<IReadOnlyList<byte>> parameterSets, double? frameRate = null) =>
        CreateH264VideoType(parameterSets.Select(s => s.ToDataSpan()).ToArray(), frameRate);

    public TelvonexMediaType CreateH264VideoType(IReadOnlyList<DataSpan> parameterSets, double? frameRate = null,
        DirectShowMediaSubtype mediaSubtype = DefaultDirectShowMediaSubtype.H264, AspectRatio? overrideAspectRatio = null) =>
        VideoMediaTypeService.CreateH264VideoType(parameterSets, frameRate, ToFourCC(mediaSubtype), overrideAspectRatio);

    /// <summary>
    /// The sets are joined in the order VPS, SPS, PPS into one list.
    /// </summary>
    public TelvonexMediaType CreateH265VideoType(IReadOnlyList<IReadOnlyList<byte>> vpsList, IReadOnlyList<IReadOnlyList<byte>> spsList,
        IReadOnlyList<IReadOnlyList<byte>> ppsList, double? frameRate = null) =>
        CreateH265VideoType(vpsList.Concat(spsList).Concat(ppsList).Select(s => s.ToDataSpan()).ToArray(), frameRate);

    public TelvonexMediaType CreateH265VideoType(IReadOnlyList<DataSpan> vpsList, IReadOnlyList<DataSpan> spsList, IReadOnlyList<DataSpan> ppsList, double? frameRate = null) =>
        CreateH265VideoType(vpsList.Concat(spsList).Concat(ppsList).ToArray(), frameRate);

    public TelvonexMediaType CreateH265VideoType(IReadOnlyList<DataSpan> parameterSets, double? frameRate = null,
        DirectShowMediaSubtype mediaSubtype = DefaultDirectShowMediaSubtype.H265) =>
        VideoMediaTypeService.CreateH265VideoType(parameterSets, frameRate, ToFourCC(mediaSubtype));

    public TelvonexMediaType CreateMpeg4Part2VideoType(DataSpan configurationData, double? frameRate = null) =>
        VideoMediaTypeService.CreateMpeg4Part2VideoType(configurationData, frameRate);

    public TelvonexMediaType CreateMpeg4Part2VideoType(IReadOnlyList<byte> configurationData, double? frameRate = null) =>
        CreateMpeg4Part2VideoType(configurationData.ToDataSpan(), frameRate);

    public TelvonexMediaType CreateG711AudioType() => AudioMediaTypeService.CreateG711AudioType();

    public TelvonexMediaType CreateG726AudioType(uint bitrate) => AudioMediaTypeService.CreateG726AudioType(bitrate);

    public TelvonexMediaType CreateTelvonexMulaw128AudioType() => AudioMediaTypeService.CreateTelvonexMulaw128AudioType();

    /// <summary>
    /// The service is passed sampleFrequency before bitrate, the reverse of this method's parameter
    /// order.
    /// </summary>
    public TelvonexMediaType CreateAacAudioType(byte channels, uint bitrate, uint sampleFrequency) =>
        AudioMediaTypeService.CreateAacAudioType(channels, sampleFrequency, bitrate);

    public TelvonexMediaType CreateOnvifMetadataType(TransformationMatrix matrix) => ApplicationDataMediaTypeService.CreateOnvifMetadataType(matrix);

    /// <summary>
    /// Rebuilds an H.264 or H.265 type from its own parameter sets (so its resolution and aspect
    /// ratio are read again from the sequence parameter set); other types are returned as they are.
    /// </summary>
    public TelvonexMediaType GetVideoTypeWithRepairedSequenceHeader(TelvonexMediaType videoType)
    {
        // The frame rate and FourCC come from the existing type, so only the values derived from
        // the parameter sets can change.
        var information = VideoMediaTypeService.GetVideoInformation(videoType);
        switch (information.VideoEncoding)
        {
            case VideoEncoding.H264:
                return VideoMediaTypeService.CreateH264VideoType(VideoMediaTypeService.GetParameterSets(videoType), information.FrameRate, information.FourCC);
            case VideoEncoding.H265:
                return VideoMediaTypeService.CreateH265VideoType(VideoMediaTypeService.GetParameterSets(videoType), information.FrameRate, information.FourCC);
            default:
                // Any other encoding returns the same instance unchanged.
                return videoType;
        }
    }

    public VideoInformation GetVideoInformation(TelvonexMediaType videoType) => VideoMediaTypeService.GetVideoInformation(videoType);

    public VideoInformation? TryGetVideoInformation(IReadOnlyList<TelvonexMediaType> mediaTypes)
    {
        var videoType = TryGetVideoType(mediaTypes);
        return videoType == null ? null : GetVideoInformation(videoType);
    }

    public VideoInformation? TryGetVideoInformation(MediaFrame mediaTypeFrame) => TryGetVideoInformation(GetMediaTypes(mediaTypeFrame));

    public AudioInformation GetAudioInformation(TelvonexMediaType audioType) => AudioMediaTypeService.GetAudioInformation(audioType);

    public AudioInformation? TryGetAudioInformation(IReadOnlyList<TelvonexMediaType> mediaTypes)
    {
        var audioType = TryGetAudioType(mediaTypes);
        return audioType == null ? null : GetAudioInformation(audioType);
    }

    public ApplicationDataInformation GetApplicationDataInformation(TelvonexMediaType applicationDataType) =>
        ApplicationDataMediaTypeService.GetApplicationDataInformation(applicationDataType);

    public ApplicationDataInformation TryGetApplicationDataInformation(IReadOnlyList<TelvonexMediaType> mediaTypes)
    {
        var applicationDataType = TryGetApplicationDataType(mediaTypes);
        // The result is null when the list has no application data type.
        return applicationDataType == null ? null : GetApplicationDataInformation(applicationDataType);
    }

    public MediaInformation GetMediaInformation(MediaFrame mediaTypeFrame) => GetMediaInformation(GetMediaTypes(mediaTypeFrame));

    public MediaInformation GetMediaInformation(IReadOnlyList<byte> mediaTypeArrayData) => GetMediaInformation(GetMediaTypes(mediaTypeArrayData));

    /// <summary>
    /// Each of the three parts is null when the list lacks that major format.
    /// </summary>
    public MediaInformation GetMediaInformation(IReadOnlyList<TelvonexMediaType> mediaTypes) =>
        new MediaInformation(TryGetVideoInformation(mediaTypes), TryGetAudioInformation(mediaTypes), TryGetApplicationDataInformation(mediaTypes));

    public ulong GetFrameReorderBufferCount(MediaFrame mediaTypeFrame) => GetFrameReorderBufferCount(GetMediaTypes(mediaTypeFrame));

    /// <summary>
    /// How many frames a decoder may hold back before output: the H.265 sps_max_num_reorder_pics,
    /// the H.264 max_num_ref_frames; 0 for the other encodings (no frames reordered).
    /// </summary>
    public ulong GetFrameReorderBufferCount(IReadOnlyList<TelvonexMediaType> mediaTypes)
    {
        // Null when there is no video type, which falls to the default case and returns 0.
        var configurationData = TryGetVideoInformation(mediaTypes)?.ConfigurationData;
        switch (configurationData)
        {
            case H265ConfigurationData h265:
                return h265.MaxNumReorderFrames;
            case H264ConfigurationData h264:
                return h264.MaxNumRefFrames;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Maps each listed subtype to its FourCC, with Av1 giving AV01; any other value throws
    /// ArgumentException.
    /// </summary>
    private static FourCC ToFourCC(DirectShowMediaSubtype mediaSubtype)
    {
        switch (mediaSubtype)
        {
            case DirectShowMediaSubtype.H264: return FourCC.H264;
            case DirectShowMediaSubtype.Avc1: return FourCC.Avc1;
            case DirectShowMediaSubtype.Hevc: return FourCC.Hevc;
            case DirectShowMediaSubtype.Hvc1: return FourCC.Hvc1;
            case DirectShowMediaSubtype.Mjpg: return FourCC.Mjpg;
            case DirectShowMediaSubtype.Dx50: return FourCC.Dx50;
            case DirectShowMediaSubtype.Av1: return FourCC.AV01;
            default: throw new ArgumentException("Unknown media subtype: " + mediaSubtype, nameof(mediaSubtype));
        }
    }
}
