namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Values 0xC0 and above lie in the user private range and are not standard MPEG-4 types.
/// </summary>
internal enum ObjectTypeIndication : byte
{
    Forbidden = 0x0,

    // ISO/IEC 14496 Systems
    System = 0x1,
    SystemV2 = 0x2,

    // ISO/IEC 14496 Visual
    Mp4Video = 0x20,
    Mp4AvcSps = 0x21,
    Mp4AvcPps = 0x22,

    // ISO/IEC 14496 Audio
    Mp4Audio = 0x40,

    // ISO/IEC 13818-2 Simple Profile
    Mp2SimVideo = 0x60,

    // ISO/IEC 13818-2 Main Profile
    Mp2MainVideo = 0x61,

    // ISO/IEC 13818-2 SNR Profile
    Mp2SnrVideo = 0x62,

    // ISO/IEC 13818-2 Spatial Profile
    Mp2SpaVideo = 0x63,

    // ISO/IEC 13818-2 High Profile
    Mp2HighVideo = 0x64,

    // ISO/IEC 13818-2 422 Profile
    Mp2422Video = 0x65,

    // ISO/IEC 13818-7 AAC
    Mp4AdtsMain = 0x66,
    Mp4AdtsLowComplexity = 0x67,
    Mp4AdtsScalableSamplingRate = 0x68,
    Mp2Adts = 0x69,

    // ISO/IEC 11172-2
    Mp1Video = 0x6A,

    // ISO/IEC 11172-3
    Mp1Adts = 0x6B,

    // ISO/IEC 10918-1
    JpegVideo = 0x6C,

    // user private
    PrivateAudio = 0xC0,
    PrivateVideo = 0xD0,

    Bit16PcmleAudio = 0xE0,
    VorbisAudio = 0xE1,
    DolbyV3Audio = 0xE2,
    AlawAudio = 0xE3,
    MulwAudio = 0xE4,
    G723AdpcmAudio = 0xE5,
    Bit16PcmBigEndAudio = 0xE6,

    YCbCr420Video = 0xF0,
    H264Video = 0xF1,
    H263Video = 0xF2,
    H261Video = 0xF3
}
