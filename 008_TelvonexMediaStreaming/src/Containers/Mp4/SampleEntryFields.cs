/*
 * Writes and reads the common start of a sample entry: six reserved zero bytes followed by a
 * 16-bit big-endian data reference index, 8 bytes in all.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.MediaStreaming.Serialization;

    //// ISO 14496-12 Section 8.5.2
    internal class SampleEntryFields
    {
        public SampleEntryFields(ushort dataReferenceIndex)
        {
            this.DataReferenceIndex = dataReferenceIndex;
        }

        public static uint Size => 8;

        public ushort DataReferenceIndex { get; }

        public void Serialize(ByteSequenceWriter target)
        {
            // Checks for room before the reserved bytes are written.
            target.ThrowIfNotEnoughBytesAvailable(6);
            target.Write(new byte[6]); // 6 bytes reserved

            BigEndianSerializer.Serialize(this.DataReferenceIndex, target);
        }

        public static SampleEntryFields Deserialize(ByteSequenceReader byteSequenceReader)
        {
            // The reserved bytes are skipped without checking that they are zero.
            byteSequenceReader.Read(6); // Skip reserved

            return new SampleEntryFields(BigEndianDeserializer.DeserializeUInt16(byteSequenceReader));
        }
    }
}
