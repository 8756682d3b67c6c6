/*
 * Reads and writes the two-byte audio configuration of an MPEG-4 audio decoder-specific info
 * descriptor, holding its sampling frequency index and channel configuration. Deserialize splits a
 * big-endian 16-bit value into a 5-bit object type, a 4-bit frequency index and a 4-bit channel
 * configuration, accepting three AAC object types and throwing on any value the switch does not
 * list. Serialize always writes object type 2 with the stored index and configuration.
 */
using Telvonex.Core;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class Mp4AudioDecoderSpecificInfo : DecoderSpecificInfo
    {
        public Mp4AudioDecoderSpecificInfo(SamplingFrequencyIndex samplingFrequencyIndex, ChannelConfiguration channelConfiguration)
        {
            SamplingFrequencyIndex = samplingFrequencyIndex;
            ChannelConfiguration = channelConfiguration;
        }

        /// <summary>
        /// Two bytes of content, so the complete descriptor including its tag and size byte is 4
        /// bytes.
        /// </summary>
        public override byte ContentSize => 2;

        public SamplingFrequencyIndex SamplingFrequencyIndex { get; }

        public ChannelConfiguration ChannelConfiguration { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            // First 5 bits are audio object type. It's 2 (0x1000 in the 16-bit value) for AAC LC.
            // Then the SamplingFrequencyIndex is the next 4 bits.
            // The final step is to add the last 4 bits from ChannelConfiguration.
            // See ISO/IEC 14496‐3:2001‐AMD 1:2003, 1.6.2.1 Syntax for AudioSpecificConfig()
            var data = (ushort)((0x10 << 8) | // First 5-bits
                                ((byte)SamplingFrequencyIndex << 7) | // Next 4-bits
                                ((byte)ChannelConfiguration << 3)); // Last 4-bits
            // Index 4 with configuration 2 gives 0x1000 | 0x200 | 0x10 = 0x1210, written as 12 10.
            BigEndianSerializer.Serialize(data, target);
        }

        public static Mp4AudioDecoderSpecificInfo Deserialize(ByteArraySpan content)
        {
            var reader = new ByteSequenceReader(content);

            var audioConfig = BigEndianDeserializer.DeserializeUInt16(reader);
            // For 0x1210: 0x1210 >> 11 = 2, (0x1210 >> 7) & 15 = 4 and (0x1210 >> 3) & 15 = 2, the
            // inverse of Serialize; the low 3 bits are ignored.
            var audioObject = (AudioObject)((audioConfig >> 11) & 31);
            if (!IsAudioObjectSupported(audioObject))
            {
                throw new MediaException($"Unsupported Audio Object: {audioObject}");
            }

            var samplingFrequencyIndex = (SamplingFrequencyIndex)((audioConfig >> 7) & 15);
            var channelConfiguration = (ChannelConfiguration)((audioConfig >> 3) & 15);

            return new Mp4AudioDecoderSpecificInfo(samplingFrequencyIndex, channelConfiguration);
        }

        private static bool IsAudioObjectSupported(AudioObject audioObject)
        {
            switch (audioObject)
            {
                case AudioObject.AacMain:
                case AudioObject.AacLc:
                case AudioObject.HeAac:
                    // Supported.
                    return true;
                case AudioObject.Null:
                case AudioObject.AacScalable:
                case AudioObject.AacLtp:
                case AudioObject.ErBsac:
                case AudioObject.LowDelayAac:
                case AudioObject.HeAacV2:
                case AudioObject.Escape:
                case AudioObject.Mp3On4Layer1:
                case AudioObject.Mp3On4Layer2:
                case AudioObject.Mp3On4Layer3:
                    // Not supported.
                    return false;
                // Object types outside both lists, including any of the 32 possible 5-bit values
                // not named in the enum, throw rather than return false.
                default:
                    throw new MediaException($"Unknown audio object encountered: {audioObject}");
            }
        }
    }
}
