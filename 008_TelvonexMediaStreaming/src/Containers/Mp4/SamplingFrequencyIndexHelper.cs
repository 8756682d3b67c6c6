/*
 * Converts a sampling frequency index to its rate in hertz, covers thirteen listed rates and
 * throws a MediaException on any other index.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal static class SamplingFrequencyIndexHelper
    {
        public static uint ToInt(this SamplingFrequencyIndex samplingFrequencyIndex)
        {
            // Each rate is spelled out rather than taken from the enum's numeric value, so the
            // result does not depend on how the enum is numbered. For example, Hz7350 gives 7350
            // and Hz44100 gives 44100.
            switch (samplingFrequencyIndex)
            {
                case SamplingFrequencyIndex.Hz96000:
                    return 96000u;
                case SamplingFrequencyIndex.Hz88200:
                    return 88200u;
                case SamplingFrequencyIndex.Hz64000:
                    return 64000u;
                case SamplingFrequencyIndex.Hz48000:
                    return 48000u;
                case SamplingFrequencyIndex.Hz44100:
                    return 44100u;
                case SamplingFrequencyIndex.Hz32000:
                    return 32000u;
                case SamplingFrequencyIndex.Hz24000:
                    return 24000u;
                case SamplingFrequencyIndex.Hz22050:
                    return 22050u;
                case SamplingFrequencyIndex.Hz16000:
                    return 16000u;
                case SamplingFrequencyIndex.Hz12000:
                    return 12000u;
                case SamplingFrequencyIndex.Hz11025:
                    return 11025u;
                case SamplingFrequencyIndex.Hz8000:
                    return 8000u;
                case SamplingFrequencyIndex.Hz7350:
                    return 7350u;
                default:
                    throw new MediaException($"Unknown samplingFrequencyIndex: {samplingFrequencyIndex}");
            }
        }
    }
}
