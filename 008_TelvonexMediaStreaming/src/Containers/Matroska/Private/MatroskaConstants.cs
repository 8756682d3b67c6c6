/*
 * Matroska codec ID strings for the video, audio and metadata tracks. Also holds the EBML header
 * document type and version values, and time scaling constants.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska.Private;

internal static class  MatroskaConstants
{
    public const string AvcCodecId = "V_MPEG4/ISO/AVC";
    public const string HevcCodecId = "V_MPEGH/ISO/HEVC";
    public const string AspCodecId = "V_MPEG4/ISO/ASP";
    public const string FourCCCodecId = "V_MS/VFW/FOURCC";
    public const string Av1Codec = "V_AV1";
    public const string AacCodecId = "A_AAC";

    public const string MsAcmCodecId = "A_MS/ACM";
    public const string OnvifCodecId = "M_ONVIF";

    public const string MatroskaEbmlDocType = "matroska";
    public const ulong MatroskaEbmlDocTypeVersion = 2;
    public const ulong MatroskaEbmlDocTypeReadVersion = 2;

    /// <summary>
    /// With the default timecode scale of 1000000 nanoseconds, one timestamp tick is one
    /// millisecond: 1e+9 / 1000000 gives 1000 ticks per second.
    /// </summary>
    public const double NanoSecondsPerSecond = 1e+9;
    public const uint DefaultTimecodeScale = 1000000;
}
