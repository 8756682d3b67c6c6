/*
 * Extension that turns a SamplingFrequencyIndex value into its sample rate in hertz; for example,
 * Hz44100 gives 44100. Each of the thirteen named rates maps to the number in its name. Any other
 * value, such as an integer cast to the enum, throws GeneralMediaException instead of returning a
 * default rate.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    internal static class SamplingFrequencyIndexHelper
    {
        public static uint ToInt(this SamplingFrequencyIndex samplingFrequencyIndex)
        {
            switch (samplingFrequencyIndex)
            {
                case SamplingFrequencyIndex.Hz96000:
                    return 96000;
                case SamplingFrequencyIndex.Hz88200:
                    return 88200;
                case SamplingFrequencyIndex.Hz64000:
                    return 64000;
                case SamplingFrequencyIndex.Hz48000:
                    return 48000;
                case SamplingFrequencyIndex.Hz44100:
                    return 44100;
                case SamplingFrequencyIndex.Hz32000:
                    return 32000;
                case SamplingFrequencyIndex.Hz24000:
                    return 24000;
                case SamplingFrequencyIndex.Hz22050:
                    return 22050;
                case SamplingFrequencyIndex.Hz16000:
                    return 16000;
                case SamplingFrequencyIndex.Hz12000:
                    return 12000;
                case SamplingFrequencyIndex.Hz11025:
                    return 11025;
                case SamplingFrequencyIndex.Hz8000:
                    return 8000;
                case SamplingFrequencyIndex.Hz7350:
                    return 7350;
                default:
                    throw new GeneralMediaException($"Unknown samplingFrequencyIndex: {samplingFrequencyIndex}");
            }
        }
    }
}
