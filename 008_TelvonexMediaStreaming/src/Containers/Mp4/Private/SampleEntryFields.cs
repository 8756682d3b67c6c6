/*
 * Reads and writes the common start of a sample entry: six reserved bytes, then a big-endian
 * 16-bit data reference index.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class SampleEntryFields
{
    public SampleEntryFields(ushort dataReferenceIndex)
    {
        DataReferenceIndex = dataReferenceIndex;
    }

    public static uint Size => sizeof(ushort) + 6;

    public ushort DataReferenceIndex { get; }

    public void Serialize(ByteSequenceWriter target)
    {
        target.ThrowIfNotEnoughBytesAvailable(6);
        // The reserved bytes are always written as zeros.
        target.Write(new byte[6]);
        BigEndianSerializer.Serialize(DataReferenceIndex, target);
    }

    public static SampleEntryFields Deserialize(ByteSequenceReader byteSequenceReader)
    {
        // The reserved bytes are skipped without checking their values.
        byteSequenceReader.Read(6);
        var dataReferenceIndex = BigEndianDeserializer.DeserializeUInt16(byteSequenceReader);
        return new SampleEntryFields(dataReferenceIndex);
    }
}
