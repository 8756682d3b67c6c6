/*
 * Models the fragment-header box, a full box with version and flags set to zero that carries one
 * 32-bit sequence number, written big-endian.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// Object Structure:
    /// <br/>- FullBoxHeader
    /// <br/>- UInt32: SequenceNumber
    /// </summary>
    internal class MovieFragmentHeaderBox : FullBox
    {
        public MovieFragmentHeaderBox(uint sequenceNumber)
            : base(0, 0)
        {
            SequenceNumber = sequenceNumber;
        }

        /// <summary>
        /// Four bytes for the sequence number on top of the full-box header.
        /// </summary>
        public override ulong Size => base.Size + 4;

        public override BoxType Type => BoxType.MovieFragmentHeaderType;

        public uint SequenceNumber { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            BigEndianSerializer.Serialize(SequenceNumber, target);
        }

        /// <summary>
        /// Builds the box from the first four bytes of the span, read big-endian; the constructor
        /// sets version and flags to zero.
        /// </summary>
        public static MovieFragmentHeaderBox Deserialize(ByteArraySpan source)
            => new MovieFragmentHeaderBox(BigEndianDeserializer.DeserializeUInt32(new ByteSequenceReader(source)));
    }
}
