/*
 * Matroska element IDs, stored as ulong with their length-marker bits as DeserializeElementId
 * reads them. Callers cast between this enum and EbmlElementId, so both share one ID space and an
 * ID read as EbmlElementId can be switched on here.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal enum MatroskaElementId : ulong
    {
        /// <summary>
        /// Unknown is 0; no other member uses that value.
        /// </summary>
        Unknown = 0,

        Segment = 0x18538067,

        SeekHead = 0x114D9B74,
        Seek = 0x4DBB,
        SeekId = 0x53AB,
        SeekPosition = 0x53AC,

        Info = 0x1549A966,

        Tracks = 0x1654AE6B,

        Tags = 0x1254C367,

        Cues = 0x1C53BB6B,

        CuePoint = 0xBB,
        CueTime = 0xB3,
        CueTrackPositions = 0xB7,
        CueTrack = 0xF7,
        CueClusterPosition = 0xF1,

        Cluster = 0x1F43B675,

        TimecodeScale = 0x2AD7B1,
        Timecode = 0xE7,

        // Container
        BlockGroup = 0xA0,

        Block = 0xA1,
        BlockVirtual = 0xA2,

        SimpleBlock = 0xA3,

        BlockDuration = 0x9B,

        PrevSize = 0xAB,

        ReferenceBlock = 0xFB,

        ReferenceVirtual = 0xFD,

        TrackEntry = 0xAE,
        /// <summary>
        /// Must be the same value as when the track is used encapsulated in the "Blocks".
        /// </summary>
        TrackNumber = 0xD7,

        TrackType = 0x83,

        // Binary
        CodecPrivate = 0x63A2,

        // Container. TrackVideo
        Video = 0xE0,

        // Container, TrackAudio
        Audio = 0xE1,

        PixelWidth = 0xB0,
        PixelHeight = 0xBA,
        SamplingFrequency = 0xB5,
        Channels = 0x9F,
        BitDepth = 0x6264,

        CodecId = 0x86,
        CodecName = 0x258688,

        Name = 0x536E,
        TrackUid = 0x73C5,
        
        Duration = 0x4489,
        DefaultDuration = 0x23E383,

        DateUtc = 0x4461,
        SegmentUid = 0x73A4,
        MuxingApp = 0x4D80,
        WritingApp = 0x5741,
        FlagLacing = 0x9C,
        MinCache = 0x6DE7,
        MaxCache = 0x6DF8,
        Language = 0x22B59C,
        /// <summary>
        /// Void has the same value as EbmlElementId.EbmlVoid, so either name matches a void element
        /// after a cast.
        /// </summary>
        Void = 0xEC
    }
}
