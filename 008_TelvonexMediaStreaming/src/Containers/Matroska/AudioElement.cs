/*
 * Writes and reads the audio settings of a Matroska track as an Audio master element, which holds
 * sampling frequency, channel count and optional bit depth children. Serialize builds the children
 * with the shared MasterElement helpers and wraps them in one Audio element. Deserialize walks the
 * child elements from a data provider and keeps only channels and sampling frequency. It then
 * checks those values and builds a new instance, and any value missing from the stream falls back
 * to the defaults below.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    using System.Collections.Generic;

    using Ebml;

    internal class AudioElement : MediaElement
    {
        /// <summary>
        /// These are used when the Channels or SamplingFrequency child is absent while reading. One
        /// channel at 8000 Hz matches the Matroska defaults for these elements.
        /// </summary>
        private const ulong DefaultChannels = 1;
        private const double DefaultSamplingFrequencyInHz = 8000;

        public AudioElement(
            byte channels,
            float samplingFrequency,
            uint? bitDepth = null)
        {
            this.Channels = channels;
            this.SamplingFrequency = samplingFrequency;
            this.BitDepth = bitDepth;
        }

        public byte Channels { get; }

        public float SamplingFrequency { get; }

        public uint? BitDepth { get; }

        /// <summary>
        /// Children are written in a fixed order (sampling frequency, channels, then bit depth) and
        /// wrapped as one Audio element whose size covers them all.
        /// </summary>
        public override DataSpan Serialize()
        {
            var content = new List<DataSpan>()
                              {
                                  SerializeFloatElement(
                                      (EbmlElementId)MatroskaElementId.SamplingFrequency,
                                      this.SamplingFrequency),
                                  SerializeUnsignedIntegerElement(
                                      (EbmlElementId)MatroskaElementId.Channels,
                                      this.Channels)
                              };

            // Bit depth is optional, so no child element is written when it is null.
            if (this.BitDepth.HasValue)
            {
                content.Add(
                    SerializeUnsignedIntegerElement(
                        (EbmlElementId)MatroskaElementId.BitDepth,
                        this.BitDepth.Value));
            }

            return SerializeElement(
                (EbmlElementId)MatroskaElementId.Audio,
                new DataSpan(content));
        }

        /// <summary>
        /// elementDataSize is the byte length of the Audio element's content, and the provider must
        /// be positioned at its first child.
        /// </summary>
        public static AudioElement Deserialize(ulong elementDataSize, ProvideDataSpan dataProvider)
        {
            var channels = DefaultChannels;
            var samplingFrequency = DefaultSamplingFrequencyInHz;

            for (ulong byteOffset = 0; byteOffset < elementDataSize;)
            {
                var element = BaseElementContent.Deserialize(dataProvider);
                // Each child adds its header size here and its data size below, so the loop ends
                // once the children account for elementDataSize.
                byteOffset += element.Size;

                switch ((MatroskaElementId)element.ElementId)
                {
                    case MatroskaElementId.Channels:
                        channels = dataProvider(element.ElementDataSize).DeserializeUnsignedInteger();
                        break;
                    case MatroskaElementId.SamplingFrequency:
                        samplingFrequency = dataProvider(element.ElementDataSize).DeserializeFloat();
                        break;
                    // Unhandled children, BitDepth included, are still read from the provider to
                    // skip their data, so the result never carries a bit depth.
                    default:
                        dataProvider(element.ElementDataSize);
                        break;
                }

                byteOffset += element.ElementDataSize;
            }

            // Validation runs on the wide values as read, before they are narrowed to byte and
            // float.
            ValidateElementsData(channels, samplingFrequency);

            // Validation guarantees 1 to 255 channels and an integral frequency, so going through
            // uint drops no fraction; for example, 48000.0 becomes 48000u and then 48000f.
            return new AudioElement((byte)channels, (float)(uint)samplingFrequency);
        }

        /// <summary>
        /// Throws MediaException, with the offending value, for zero or more than 255 channels and
        /// for a sampling frequency that is zero, negative or fractional.
        /// </summary>
        private static void ValidateElementsData(ulong channels, double samplingFrequency)
        {
            if (channels == 0)
            {
                throw new MediaException("Channels must not be 0.");
            }

            if (channels > byte.MaxValue)
            {
                throw new MediaException(
                    "Implementation does not support channels larger than: {0}. Channels: {1}",
                    byte.MaxValue,
                    channels);
            }

            if (samplingFrequency <= 0)
            {
                throw new MediaException(
                    "Sampling frequency must be positive and non-zero. Sampling frequency: {0}",
                    samplingFrequency);
            }

            if (HasDecimals(samplingFrequency))
            {
                throw new MediaException(
                    "Implementation does not support non integer sampling frequency. Sampling frequency: {0}",
                    samplingFrequency);
            }
        }

        /// <summary>
        /// Any fractional part above double.Epsilon counts. For example, 22050.5 % 1 is 0.5 and is
        /// rejected, while 44100.0 % 1 is 0 and passes.
        /// </summary>
        private static bool HasDecimals(double value)
        {
            return value % 1 > double.Epsilon;
        }
    }
}
