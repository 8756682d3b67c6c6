using System;
using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.DirectShow;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Codecs.PcmAudio
{
    /// <summary>
    /// Builds audio format data for 8 kHz mono G.711, G.726 and Telvonex mu-law streams.
    /// </summary>
    internal class PcmAudioService
    {
        private const int SampleFrequency = 8000;
        private const int G726Rate24Bitrate = 24000;
        private const int G726Rate32Bitrate = 32000;
        private const int NumberChannels = 1;

        public static uint G711Bitrate => 64000;
        public static uint TelvonexMulaw128Bitrate => 128000;

        public static WaveFormatEx GetWaveFormatEx(AudioEncoding encoding, uint bitrate)
        {
            // Bits per sample come from the bitrate, e.g. 64000 / 8000 = 8, and 24000 / 8000 = 3
            // for G.726.
            var bitsPerSample = (ushort)(bitrate / SampleFrequency);
            var waveCodecId = GetDirectShowMediaSubtype(encoding, bitrate);
            // The format tag is taken from characters 4 to 7 of the subtype GUID in "N" form,
            // parsed as hex.
            var formatTag = Convert.ToUInt16(waveCodecId.ToString("N", CultureInfo.InvariantCulture).Substring(4, 4), 16);
            var samplesPerSecond = (uint)SampleFrequency;
            // For 8 bits at 8000 Hz this gives 8000 bytes per second.
            var averageBytesPerSecond = samplesPerSecond * bitsPerSample / 8;

            // No extra info, set as 0
            var extraInfoByteCount = (ushort)0;

            return new WaveFormatEx(
                formatTag,
                NumberChannels,
                samplesPerSecond,
                averageBytesPerSecond,
                GetBlockAlignment(NumberChannels, bitsPerSample),
                bitsPerSample,
                extraInfoByteCount);
        }

        public static Guid GetDirectShowMediaSubtype(AudioEncoding encoding, uint bitrate)
        {
            switch (encoding)
            {
                case AudioEncoding.G711:
                    return DirectShowDefinitions.MediaSubtypeG711;
                case AudioEncoding.G726:
                    return GetG726MediaSubtype(bitrate);
                case AudioEncoding.TelvonexMulaw128:
                    return DirectShowDefinitions.MediaSubtypeTelvonexMulaw128;
                default:
                    throw Asserter.FailException("Unsupported encoding: {0}", encoding);
            }
        }

        private static Guid GetG726MediaSubtype(uint bitrate)
        {
            switch (bitrate)
            {
                case G726Rate24Bitrate:
                    return DirectShowDefinitions.MediaSubtypeG726Rate24;
                case G726Rate32Bitrate:
                    return DirectShowDefinitions.MediaSubtypeG726Rate32;
                default:
                    throw new GeneralMediaException($"Unsupported bitrate: {bitrate}");
            }
        }

        /// <summary>
        /// Calculates the block alignment of the audio format from the channel count and the bits per sample.
        /// </summary>
        /// <param name="channels">
        /// Channel count in case of audio, 1 for mono, 2 for stereo, and so on.
        /// </param>
        /// <param name="bitsPerSample">
        /// Number of bits that represent a sample.
        /// </param>
        private static ushort GetBlockAlignment(int channels, int bitsPerSample)
        {
            // The smallest whole number of bytes holding a whole number of samples, e.g. 1 channel
            // at 3 bits gives 3 / gcd(3, 8) = 3.
            return (ushort)((channels * bitsPerSample) / GetGreatestCommonDivisor((uint)(channels * bitsPerSample), 8));
        }

        private static uint GetGreatestCommonDivisor(uint a, uint b)
        {
            return b == 0 ? a : GetGreatestCommonDivisor(b, a % b);
        }
    }
}
