/*
 * Holds the channel count, sample size and sample rate of an audio sample entry, and converts them
 * to and from a fixed 20-byte big-endian layout.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

using Telvonex.MediaStreaming.Serialization;

internal class AudioSampleEntryFields(
    ushort channelCount,
    ushort sampleSize,
    uint sampleRate)
{
    /// <summary>
    /// 4 + 4 reserved, 2 channel count, 2 sample size, 2 + 2 predefined and reserved, and 4 sample
    /// rate make 20 bytes.
    /// </summary>
    public const uint Size = 20;

    public ushort ChannelCount { get; } = channelCount;

    public ushort SampleSize { get; } = sampleSize;

    public uint SampleRate { get; } = sampleRate;

    public void Serialize(ByteSequenceWriter target)
    {
        BigEndianSerializer.Serialize(0u, target);  // Reserved
        BigEndianSerializer.Serialize(0u, target);  // Reserved
        BigEndianSerializer.Serialize(this.ChannelCount, target);
        BigEndianSerializer.Serialize(this.SampleSize, target);
        BigEndianSerializer.Serialize((ushort)0, target);  // Pre_Defined
        BigEndianSerializer.Serialize((ushort)0, target);  // Reserved
        BigEndianSerializer.Serialize(this.SampleRate, target);
    }

    public static AudioSampleEntryFields Deserialize(ByteSequenceReader byteSequenceReader)
    {
        // Reserved and predefined bytes are skipped without checking their values, so this reads
        // the same 20 bytes that Serialize writes.
        byteSequenceReader.Read(8);  // Reserved
        var channelCount = BigEndianDeserializer.DeserializeUInt16(byteSequenceReader);
        var sampleSize = BigEndianDeserializer.DeserializeUInt16(byteSequenceReader);
        byteSequenceReader.Read(4);  // Pre_Defined and Reserved
        var sampleRate = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
        return new AudioSampleEntryFields(channelCount, sampleSize, sampleRate);
    }
}
