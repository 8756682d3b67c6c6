/*
 * Builds the two-byte AAC audio configuration from a channel count and a sample rate. The rate is
 * looked up in a fixed table, and its position becomes the frequency index.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Codecs.Aac;

internal class AacService
{
    /// <summary>
    /// Order matters: a rate's position here is written as the four-bit frequency index, so
    /// inserting or reordering entries changes the output bytes.
    /// </summary>
    private static readonly IReadOnlyList<uint> AacSampleFrequencies = new uint[]
    {
        96000,
        88200,
        64000,
        48000,
        44100,
        32000,
        24000,
        22050,
        16000,
        12000,
        11025,
        8000
    };

    public static byte[] GetAacExtraBytes(byte channels, uint sampleFrequency)
    {
        var idx = AacSampleFrequencies.IndexOf(frequency => frequency == sampleFrequency);
        if (idx == -1)
        {
            throw new GeneralMediaException($"Unsupported AAC audio sample frequency: {sampleFrequency}");
        }

        // For 48000 Hz stereo the index is 3, so the first byte is 0x10 | 1 = 0x11 and the second
        // is (1 << 7) | (2 << 3) = 0x90.
        return new byte[] { (byte)(0x10 | (idx >> 1)), (byte)(((idx & 1) << 7) | (channels << 3)) };
    }
}
