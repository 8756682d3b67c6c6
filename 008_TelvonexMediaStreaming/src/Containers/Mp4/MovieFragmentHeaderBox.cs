/*
 * Carries a fragment's 32-bit sequence number inside a full box. Deserialize reads and drops the
 * version and flags, so the rebuilt box is always version 0 with flags 0. Size is the full-box
 * header plus four bytes.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// A top level box containing the sequence number of the fragment in the ISO file
    /// Status: <see cref="BoxStatus.Checked"/>
    /// </summary>
    internal class MovieFragmentHeaderBox : FullBox
    {
        public MovieFragmentHeaderBox(uint sequenceNumber) : base(0, 0)
        {
            SequenceNumber = sequenceNumber;
        }

        public override ulong Size => base.Size + sizeof(uint);

        public override BoxType Type => BoxType.MovieFragmentHeaderType;

        public uint SequenceNumber { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            BigEndianSerializer.Serialize(SequenceNumber, target);
        }

        public static MovieFragmentHeaderBox Deserialize(ByteArraySpan source)
        {
            ByteSequenceReader sequenceReader = new ByteSequenceReader(source);
            // Version and flags are read only to move past them; no value is checked.
            ReadVersionAndFlags(sequenceReader);
            uint sequenceNumber = BigEndianDeserializer.DeserializeUInt32(sequenceReader);
            return new MovieFragmentHeaderBox(sequenceNumber);
        }
    }
}
