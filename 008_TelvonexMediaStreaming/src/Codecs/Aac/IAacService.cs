/*
 * Contract for building AAC extra bytes from a channel count and a sample frequency.
 */
namespace Telvonex.MediaStreaming.Codecs.Aac
{
    internal interface IAacService
    {
        byte[] GetAacExtraBytes(byte channels, uint sampleFrequency);
    }
}
