/*
 * Stores the decode time of the first sample in a track fragment, written as 4 bytes under version
 * 0 and 8 bytes under version 1.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// This box provides the absolute decode time, measured on the media timeline, of the first sample in decode order in the track fragment.
    /// </summary>
    /// <inheritdoc/>
    internal class TrackFragmentBaseMediaDecodeTimeBox : FullBox
    {
        /// <summary>
        /// Takes a uint and uses version 0, so boxes built here always use the 4-byte form.
        /// </summary>
        public TrackFragmentBaseMediaDecodeTimeBox(uint baseMediaDecodeTime): this(new FullBoxFields(0, 0), baseMediaDecodeTime)
        {
        }

        public TrackFragmentBaseMediaDecodeTimeBox(FullBoxFields fields, ulong baseMediaDecodeTime) : base(fields)
        {
            BaseMediaDecodeTime = baseMediaDecodeTime;
        }

        public override ulong Size => base.Size + (uint)(Version == 1 ? 8 : 4);

        public override BoxType Type => BoxType.TrackFragmentDecodeTimeType;

        public ulong BaseMediaDecodeTime { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            if (Version == 1)
            {
                BigEndianSerializer.Serialize(BaseMediaDecodeTime, target);
                return;
            }

            // Under version 0 the value is cast to 32 bits; only version 1 keeps the upper half.
            BigEndianSerializer.Serialize((uint)BaseMediaDecodeTime, target);
        }

        public static TrackFragmentBaseMediaDecodeTimeBox Deserialize(ByteArraySpan source)
        {
            var sequence = new ByteSequenceReader(source);
            var fields = ReadVersionAndFlags(sequence);
            // Only the flags are checked: version 1 reads 8 bytes and any other version reads 4.
            // The signed 64-bit read is cast to ulong, which keeps its bit pattern.
            fields.ThrowIfInvalidBoxFlags(0);

            ulong baseMediaDecodeTime;

            if (fields.Version == 1)
            {
                baseMediaDecodeTime = (ulong)BigEndianDeserializer.DeserializeInt64(sequence);
            }
            else
            {
                baseMediaDecodeTime = BigEndianDeserializer.DeserializeUInt32(sequence);
            }

            return new TrackFragmentBaseMediaDecodeTimeBox(fields, baseMediaDecodeTime);
        }
    }
}
