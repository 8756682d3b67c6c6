/*
 * Holds the audio fields of a sample entry and moves them to and from big-endian bytes. Serialize
 * and Deserialize walk the same 20-byte layout, and the reserved and pre-defined parts are written
 * as zeros and skipped on read.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.MediaStreaming.Serialization;

    internal class AudioSampleEntryFields
    {
        /// <summary>
        /// Byte length of the layout: two reserved 32-bit words (8), channel count and sample size
        /// (2 each), two 16-bit zero fields (4) and the 32-bit sample rate (4), so 8 + 4 + 4 + 4 =
        /// 20.
        /// </summary>
        public const uint Size = 20;

        public AudioSampleEntryFields(ushort channelCount, ushort sampleSize, uint sampleRate)
        {
            this.ChannelCount = channelCount;
            this.SampleSize = sampleSize;
            this.SampleRate = sampleRate;
        }

        public ushort ChannelCount { get; }
        public ushort SampleSize { get; }
        public uint SampleRate { get; }

        public void Serialize(ByteSequenceWriter target)
        {
            BigEndianSerializer.Serialize(0u, target); // reserved
            BigEndianSerializer.Serialize(0u, target); // reserved
            BigEndianSerializer.Serialize(this.ChannelCount, target);
            BigEndianSerializer.Serialize(this.SampleSize, target);
            BigEndianSerializer.Serialize((ushort)0, target); // preDefined1
            BigEndianSerializer.Serialize((ushort)0, target); // reserved
            BigEndianSerializer.Serialize(this.SampleRate, target);
        }

        public static AudioSampleEntryFields Deserialize(ByteSequenceReader byteSequenceReader)
        {
            // The two reserved 32-bit words are read and dropped without checking that they are
            // zero.
            byteSequenceReader.Read(8); // skip reserved fields

            var channelCount = BigEndianDeserializer.DeserializeUInt16(byteSequenceReader);
            var sampleSize = BigEndianDeserializer.DeserializeUInt16(byteSequenceReader);

            byteSequenceReader.Read(4); // skip pre-defined and reserved fields

            var sampleRate = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);

            return new AudioSampleEntryFields(channelCount, sampleSize, sampleRate);
        }
    }
}
