/*
 * Fixed PCMU values: static RTP payload type 0, an 8000 Hz clock, and 160-sample packets, which is
 * 20 ms each.
 */
using System;

namespace Telvonex.MediaStreaming.OnvifAudio
{
    internal static class BackchannelPcmuProfile
    {
        public const string EncodingName = "PCMU";
        public const byte StaticPayloadType = 0;
        public const int RtpClockRate = 8000;
        public const int PacketSamples = 160;
        public const AudioEncoding ExpectedInputEncoding = AudioEncoding.G711;

        public static bool IsEncoding(string encodingName)
        {
            return string.Equals(encodingName, EncodingName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// PCMU always gets 8000, whatever is advertised: ("PCMU", 16000) gives 8000; any other
        /// encoding keeps its advertised rate unchanged.
        /// </summary>
        public static int NormalizeClockRate(string encodingName, int advertisedClockRate)
        {
            if (IsEncoding(encodingName) && advertisedClockRate != RtpClockRate)
            {
                return RtpClockRate;
            }

            return advertisedClockRate;
        }
    }
}
