/*
 * Each member's value is its index in the table, so index 4 casts to Hz44100; values 13 and up
 * have no named rate.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    enum SamplingFrequencyIndex
    {
        Hz96000 = 0,
        Hz88200 = 1,
        Hz64000 = 2,
        Hz48000 = 3,
        Hz44100 = 4,
        Hz32000 = 5,
        Hz24000 = 6,
        Hz22050 = 7,
        Hz16000 = 8,
        Hz12000 = 9,
        Hz11025 = 10,
        Hz8000 = 11,
        Hz7350 = 12,
    }
}
