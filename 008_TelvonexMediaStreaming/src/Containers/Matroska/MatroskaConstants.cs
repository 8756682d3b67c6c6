/*
 * Matroska codec ID strings, the doc type name and versions, and timing constants. The version
 * values are ulong, matching EbmlHeadElement's constructor, and NanoSecondsPerSecond is a double
 * so dividing by it gives fractional seconds.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal static class MatroskaConstants
    {
        public const string AvcCodecId = "V_MPEG4/ISO/AVC";
        public const string HevcCodecId = "V_MPEGH/ISO/HEVC";

        public const string AspCodecId = "V_MPEG4/ISO/ASP";
        public const string FourCCCodecId = "V_MS/VFW/FOURCC";

        public const string AacCodecId = "A_AAC";
        public const string MsAcmCodecId = "A_MS/ACM";

        public const string MatroskaEbmlDocType = "matroska";
        public const ulong MatroskaEbmlDocTypeVersion = 2;
        public const ulong MatroskaEbmlDocTypeReadVersion = 2;
        public const double NanoSecondsPerSecond = 1e+9;
        public const uint DefaultTimecodeScale = 1000000;
    }
}
