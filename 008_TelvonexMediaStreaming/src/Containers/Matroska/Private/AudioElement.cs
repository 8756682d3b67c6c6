/*
 * Models the audio settings of a Matroska track and converts them to and from EBML. Serialize
 * writes SamplingFrequency and Channels, plus BitDepth when it is set, inside a sized Audio
 * element. Deserialize reads only Channels and SamplingFrequency from a data provider, starting
 * from defaults of one channel and 8000 Hz, and validates them before building the object. Bit
 * depth is not read back, so a deserialized element always has a null BitDepth.
 */
using System.Collections.Generic;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    // Has fixed default values according to https://www.matroska.org/technical/elements
    internal class AudioElement : MediaElement
    {
        /// <summary>
        /// Used when the parsed Audio body has no Channels child; 8000 Hz plays the same role for a
        /// missing SamplingFrequency.
        /// </summary>
        private const ulong DefaultChannels = 1;
        private const double DefaultSamplingFrequencyInHz = 8000;

        public AudioElement(byte channels, float samplingFrequency, uint? bitDepth = null)
        {
            Channels = channels;
            SamplingFrequency = samplingFrequency;
            BitDepth = bitDepth;
        }

        public byte Channels { get; }
        
        public float SamplingFrequency { get; }
        
        public uint? BitDepth { get; }

        public override DataSpan Serialize()
        {
            // Children are written in this order: sampling frequency as a float element, then the
            // channel count as an unsigned integer element.
            var elements = new List<DataSpan>
            {
                EbmlElementSerializer.SerializeFloatElement(EbmlElementId.SamplingFrequency, SamplingFrequency),
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.Channels, Channels), 
            };
            

            // BitDepth is optional, and when it is null no BitDepth child is written at all.
            if (BitDepth.HasValue)
            {
                elements.Add(EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.BitDepth, BitDepth.Value));
            }

            return EbmlElementSerializer.SerializeElement(EbmlElementId.Audio, new DataSpan(elements));
        }

        /// <summary>
        /// elementDataSize is the byte length of the Audio body, and the provider must be
        /// positioned right after the Audio header.
        /// </summary>
        public static AudioElement Deserialize(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            ulong channels = DefaultChannels;
            double samplingFrequency = DefaultSamplingFrequencyInHz;

            BaseElementContent elementHeader;
            // Each pass adds the child header size in the body and the child's payload size in the
            // increment, so the loop ends once header and payload bytes reach elementDataSize.
            // Every branch must read exactly ElementDataSize bytes, or the counted offset and the
            // provider position drift apart.
            for (ulong currentElementOffset = 0; currentElementOffset < elementDataSize; currentElementOffset += elementHeader.ElementDataSize)
            {
                elementHeader = BaseElementContent.Deserialize(dataProvider);
                currentElementOffset += elementHeader.Size;

                switch ((MatroskaElementId) elementHeader.ElementId)
                {
                    case MatroskaElementId.Channels:
                        channels = EbmlTypeDeserializer.DeserializeUnsignedInteger(dataProvider.Invoke(elementHeader.ElementDataSize));
                        break;
                    case MatroskaElementId.SamplingFrequency:
                        samplingFrequency = EbmlTypeDeserializer.DeserializeFloat(dataProvider.Invoke(elementHeader.ElementDataSize));
                        break;
                    default:
                        // Skip other unimportant elements
                        dataProvider.Invoke(elementHeader.ElementDataSize);
                        break;
                }
            }

            ValidateElementsData(channels, samplingFrequency);

            // Validation has already ensured that channels fits a byte and the frequency is a
            // whole number, so these casts drop no fraction; for example, 44100.0 becomes 44100f.
            return new AudioElement(channels: (byte) channels, samplingFrequency: (float) (uint) samplingFrequency);
        }

        private static void ValidateElementsData(ulong channels, double samplingFrequency)
        {
            if (channels == 0)
            {
                throw new GeneralMediaException("Channels must not be 0.");
            }

            if (channels > byte.MaxValue)
            {
                throw new GeneralMediaException($"Implementation does not support channels larger than: {byte.MaxValue}. Channels: {channels}");
            }

            if (samplingFrequency <= 0)
            {
                throw new GeneralMediaException($"Sampling frequency must be positive and non-zero. Sampling frequency: {samplingFrequency}");
            }

            // A non-integer rate such as 22050.5 is rejected here, because the value is stored
            // through an integer cast.
            if (HasDecimals(samplingFrequency))
            {
                throw new GeneralMediaException($"Implementation does not support non integer sampling frequency. Sampling frequency: {samplingFrequency}");
            }
        }

        private static bool HasDecimals(double value)
        {
            // For the positive values that reach this check, value % 1 is the fractional part:
            // 8000.0 gives 0 and returns false, while 8000.25 gives 0.25 and returns true.
            return value % 1 > double.Epsilon;
        }
    }
}
