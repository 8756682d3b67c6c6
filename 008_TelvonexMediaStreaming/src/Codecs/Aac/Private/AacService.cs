/*
 * Builds two bytes of AAC extra data by finding the sample frequency's position in a fixed table
 * and packing that index and the channel count into bits.
 */
namespace Telvonex.MediaStreaming.Codecs.Aac.Private
{
    using System.Collections.Generic;

    internal class AacService : IAacService
    {
        private static readonly IReadOnlyList<uint> AacSampleFrequencies = new uint[] { 96000, 88200, 64000, 48000, 44100, 32000, 24000, 22050, 16000, 12000, 11025, 8000 };

        public byte[] GetAacExtraBytes(byte channels, uint sampleFrequency)
        {
            var sampleFrequencyIndex = AacSampleFrequencies.IndexOf(frequency => frequency == sampleFrequency);
            if (sampleFrequencyIndex == -1)
            {
                throw new MediaException("Unsupported AAC audio sample frequency: {0}", sampleFrequency);
            }

            // The upper index bits are ORed with 0x10, and the low index bit becomes the top bit
            // of the second byte, above channels << 3. For example, 44100 Hz (index 4) with 2
            // channels gives 0x12, 0x10.
            return new[]
                   {
                       (byte)(0x10 | (sampleFrequencyIndex >> 1)),
                       (byte)(((sampleFrequencyIndex & 1) << 7) | (channels << 3)),
                   };
        }
    }
}
