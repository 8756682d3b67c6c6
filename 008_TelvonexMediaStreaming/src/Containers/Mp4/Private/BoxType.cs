/*
 * Box type codes for ISO base media (MP4) boxes; each value packs the box's four-character type
 * into a uint, as the trailing comments such as uuid, free, colr and pasp show.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal enum BoxType : uint
{
    FileType = 0x66747970,
    SegmentType = 0x73747970,
    MovieExtendsType = 0x6D766578,
    TrackExtendsType = 0x74726578,
    MovieType = 0x6D6F6F76,
    MovieHeaderType = 0x6D766864,
    TrackType = 0x7472616B,
    TrackHeaderType = 0x746B6864,
    MediaType = 0x6D646961,
    MediaHeaderType = 0x6D646864,
    HandlerReferenceType = 0x68646C72,
    MediaInformationType = 0x6D696E66,
    DataInformationType = 0x64696E66,
    DataReferenceType = 0x64726566,
    DataEntryUrlType = 0x75726C20,
    SampleTableType = 0x7374626C,
    SampleDescriptionType = 0x73747364,
    AvcSampleType = 0x61766331,
    Av1SampleType = 0x61763031,
    Av1DecoderConfigurationType = 0x61763143,
    AvcDecoderConfigurationType = 0x61766343,
    HevcDecoderConfigurationType = 0x68766343,
    /// <summary>
    /// HevcSampleType and Hev1SampleType are two distinct HEVC sample entry codes.
    /// </summary>
    HevcSampleType = 0x68766331, // HEVC
    Hev1SampleType = 0x68657631, // hev1
    TimeToSampleType = 0x73747473,
    SampleTimeToChunkType = 0x73747363,
    /// <summary>
    /// Under the standard, ChunkOffsetType stores 32-bit chunk offsets and ChunkLargeOffsetType
    /// stores 64-bit ones for offsets beyond the 32-bit range.
    /// </summary>
    ChunkOffsetType = 0x7374636F,
    ChunkLargeOffsetType = 0x636F3634,
    SampleSizeType = 0x7374737A,
    SyncSampleType = 0x73747373,
    VideoMediaHeaderType = 0x766D6864,
    /// <summary>
    /// MovieFragmentType through TrackFragmentRunType are the boxes of fragmented MP4, used
    /// together with SegmentType and the movie and track extends boxes.
    /// </summary>
    MovieFragmentType = 0x6D6F6F66,
    MovieFragmentHeaderType = 0x6D666864,
    TrackFragmentType = 0x74726166,
    TrackFragmentHeaderType = 0x74666864,
    TrackFragmentDecodeTimeType = 0x74666474,
    TrackFragmentRunType = 0x7472756E,
    MediaDataType = 0x6D646174,
    /// <summary>
    /// Under the standard, a uuid box carries a 16-byte extended type after its header.
    /// </summary>
    UserExtensionType = 0x75756964, // uuid
    FreeSpaceType = 0x66726565, // free
    SkipType = 0x736B6970,
    ColorParametersType = 0x636F6C72, // colr
    PixelAspectRatioType = 0x70617370, // pasp
    EditType = 0x65647473,
    CompositionTimeToSampleType = 0x63747473,
    UserDataType = 0x75647461,
    IndependentAndDisposableSamplesType = 0x73647470, // sdtp
    FieldHandlingType = 0x6669656C, // fiel
    Chrm = 0x6368726D, // chrm
    Mp4AudioSampleType = 0x6D703461,
    Mp4VisualSampleType = 0x6D703476,
    SoundMediaHeaderType = 0x736D6864,
    ElementaryStreamDescriptorType = 0x65736473,
    MetaType = 0x6D657461, // meta
    SampleToGroupType = 0x73626770, // sbgp
    SampleGroupDescriptionType = 0x73677064, // sgpd
    MovieFragmentRandomAccessOffsetType = 0x6D667261 // mfra
}
