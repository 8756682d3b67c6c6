namespace Telvonex.MediaStreaming.Codecs.PcmAudio.Private
{
    using System;
    using System.Globalization;
    using Telvonex.Core.Contracts;
    using System.Diagnostics.CodeAnalysis;

    using Telvonex.MediaStreaming.Private.DirectShow;

    /// <summary>
    /// A service that handles PCM audio encodings such as G.711, G.726 and G.711 µ-law 128k (TELVONEX Mulaw).
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class PcmAudioService : IPcmAudioService
    {
        /// <summary>Sample frequency 8 kHz.</summary>
        private const int SampleFrequency = 8000;
        
        /// <summary>Bitrate for G.726 24 kbit/s.</summary>
        private const int G726Rate24Bitrate = 24000;
        
        /// <summary>Bitrate for G.726 32 kbit/s.</summary>
        private const int G726Rate32Bitrate = 32000;

        /// <summary>One channel, mono.</summary>
        private const int NumberChannels = 1;

        /// <summary>G.711 bitrate 64 kbit/s.</summary>
        public uint G711Bitrate => 64000;

        /// <summary>TELVONEX µ-law bitrate 128 kbit/s.</summary>
        public uint TelvonexMulaw128Bitrate => 128000;

        /// <summary>
        /// Get an instance of a <see cref="WaveFormatEx"/> structure with the details of given encoding and bitrate.
        /// </summary>
        public WaveFormatEx GetWaveFormatEx(AudioEncoding encoding, uint bitrate)
        {
            // Calculate bit per sample (bitrate per sec / 8000 Hz) rounded down.
            var bitsPerSample = (ushort)(bitrate / SampleFrequency);
            // The subtype depends on both encoding and bitrate, so an unsupported G.726 bitrate
            // throws here before any format is built.
            Guid codecGuid = this.GetDirectShowMediaSubtype(encoding, bitrate);
            // Characters 4 to 7 of the "N" form are the low 16 bits of the GUID's first field,
            // read as hex to give the wave format tag.
            ushort codecId = Convert.ToUInt16(codecGuid.ToString("N", CultureInfo.InvariantCulture).Substring(4, 4), 16);
            // Example: G.711 at 64000 bit/s gives 8 bits per sample and 8000 * 8 / 8 = 8000 bytes
            // per second; G.726 at 24000 gives 3 bits and 3000 bytes.
            uint averageBytesPerSecond = (uint)(SampleFrequency * bitsPerSample / 8);
            ushort extraDataSize = (ushort)0;

            return new WaveFormatEx(
                wFormatTag: codecId,
                nChannels: NumberChannels,
                nSamplesPerSec: SampleFrequency,
                nAvgBytesPerSec: averageBytesPerSecond,
                nBlockAlign: GetBlockAlignment(NumberChannels, bitsPerSample),
                wBitsPerSample: bitsPerSample,
                cbSize: extraDataSize);
        }

        /// <summary>
        /// Get a media subtype GUID corresponding to the given encoding and bitrate.
        /// </summary>
        /// <param name="encoding">The media encoding.</param>
        /// <param name="bitrate">The bitrate [bits/s].</param>
        public Guid GetDirectShowMediaSubtype(AudioEncoding encoding, uint bitrate)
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
                    throw Asserter.FailException($"Unsupported encoding: {encoding}");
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
                    throw new MediaException("Unsupported bitrate: {0}", bitrate);
            }
        }

        /// <summary>
        /// The nBlockAlign field represents the minimum atomic unit of data in bytes. If nBlockAlign is 4, then all data
        /// must occur in chunks (blocks) of 4 bytes. The simplest calculation for nBlockAlign. - There is a good explanation
        /// in http://forensicswiki.org/wiki/Wav. The greatest common divisor is also called greatest common factor.
        /// </summary>
        private static ushort GetBlockAlignment(int channels, int bitsPerSample)
        {
            // Bits per block divided by gcd(bits, 8) is the smallest whole number of bytes holding
            // whole samples: 3 bits gives 3 / gcd(3, 8) = 3 bytes, 8 bits gives 8 / 8 = 1 byte.
            return (ushort)((uint)(channels * bitsPerSample) / GetGreatestCommonDivisor((uint)(channels * bitsPerSample), 8));
        }

        // Recursive Euclidean algorithm
        private static uint GetGreatestCommonDivisor(uint a, uint b)
        {
            // With b = 0 the result is a, so a zero bit count would return 0 and the caller would
            // divide by zero.
            return b > 0 ? GetGreatestCommonDivisor(b, a % b) : a;
        }
    }
}
