/*
 * Object type codes are held in one byte, so a byte read from the stream casts directly to a
 * member, and any byte not listed becomes an unnamed value rather than an error.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    enum ObjectTypeIndication : byte
    {
        Forbidden = 0x00,
        System = 0x01,
        SystemV2 = 0x02,
        Mp4Video = 0x20,
        /// <summary>
        /// Members cluster by range: 0x20–0x22 for video and AVC parameter sets, 0x40 for audio,
        /// 0x60–0x6C for the Mp2, Mp1 and Jpeg entries, and 0xC0 upward for the rest.
        /// </summary>
        Mp4AvcSps = 0x21,
        Mp4AvcPps = 0x22,
        Mp4Audio = 0x40,
        Mp2SimVideo = 0x60,
        Mp2MainVideo = 0x61,
        Mp2SnrVideo = 0x62,
        Mp2SpaVideo = 0x63,
        Mp2HighVideo = 0x64,
        Mp2422Video = 0x65,
        Mp4AdtsMain = 0x66,
        Mp4AdtsLowComplexity = 0x67,
        Mp4AdtsScalableSamplingRate = 0x68,
        Mp2Adts = 0x69,
        Mp1Video = 0x6A,
        Mp1Adts = 0x6B,
        JpegVideo = 0x6C,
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
        H261Video = 0xF3,
    }
}
