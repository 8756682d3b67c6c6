/*
 * Packs and unpacks the 16-bit audio decoder info, high bit first: a 5-bit audio object, a 4-bit
 * sampling-frequency index and a 4-bit channel configuration, then three zero padding bits.
 * Deserialize rejects object types it does not handle and keeps only the frequency index and the
 * channel configuration. Serialize always writes AacLc as the object, so a parsed AacMain or HeAac
 * value is written back as AacLc.
 */
using System;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// Object Structure:
    /// <br/>- bits   5: AudioObject
    /// <br/>- bits   4: SamplingFrequencyIndex
    /// <br/>- bits   4: ChannelConfiguration
    /// <br/>- bits   3: Padding
    /// </summary>
    internal class Mp4AudioDecoderSpecificInfo : DecoderSpecificInfo
    {
        public Mp4AudioDecoderSpecificInfo(SamplingFrequencyIndex samplingFrequencyIndex, ChannelConfiguration channelConfiguration)
        {
            SamplingFrequencyIndex = samplingFrequencyIndex;
            ChannelConfiguration = channelConfiguration;
        }

        /// <summary>
        /// The content is the two bytes of the packed bit field.
        /// </summary>
        public override byte ContentSize => 2;

        public SamplingFrequencyIndex SamplingFrequencyIndex { get; }

        public ChannelConfiguration ChannelConfiguration { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            // Shifts of 11, 7 and 3 place the fields in bits 15-11, 10-7 and 6-3, and the low
            // three bits stay zero.
            var bits = ((ushort)AudioObject.AacLc << 11) | ((ushort)SamplingFrequencyIndex << 7) | ((ushort)ChannelConfiguration << 3);
            BigEndianSerializer.Serialize((ushort)bits, target);
        }

        public static Mp4AudioDecoderSpecificInfo Deserialize(ByteArraySpan content)
        {
            var reader = new ByteSequenceReader(content);
            var bits0To15 = BigEndianDeserializer.DeserializeUInt16(reader);
            // Example: for 0x1190, 0x1190 >> 11 gives 2 for the audio object, (0x1190 >> 7) &
            // 0b1111 gives 3 for the frequency index and (0x1190 >> 3) & 0b1111 gives 2 for the
            // channels.
            var audioObject = (AudioObject)(bits0To15 >> 11 & 0b1_1111);
            if (!IsAudioObjectSupported(audioObject))
                throw new GeneralMediaException($"Unsupported Audio Object: {audioObject}");

            var samplingFrequencyIndex = (SamplingFrequencyIndex)(bits0To15 >> 7 & 0b1111);
            var channelConfiguration = (ChannelConfiguration)(bits0To15 >> 3 & 0b1111);
            return new Mp4AudioDecoderSpecificInfo(samplingFrequencyIndex, channelConfiguration);
        }

        /// <summary>
        /// Three object types are accepted and the other listed ones return false, which makes
        /// Deserialize throw. Any value outside the listed enum members also throws, but with a
        /// different message.
        /// </summary>
        private static bool IsAudioObjectSupported(AudioObject audioObject)
        {
            switch (audioObject)
            {
                case AudioObject.AacMain:
                case AudioObject.AacLc:
                case AudioObject.HeAac:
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
                    return false;
                default:
                    throw new GeneralMediaException($"Unknown audio object encountered: {audioObject}");
            }
        }
    }
}
