using System;
using System.Linq;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
	/// <summary>
	/// Provides the mapping between the tracks' media sample and time.
	/// </summary>
    internal class TrackFragmentBaseMediaDecodeTimeBox : FullBox
    {
        /// <summary>
        /// The public constructor always uses version 0, so only the low 32 bits are written. A
        /// time above uint.MaxValue would be truncated in Serialize.
        /// </summary>
        public TrackFragmentBaseMediaDecodeTimeBox(uint baseMediaDecodeTime)
            : this(new FullBoxFields(0, 0), baseMediaDecodeTime)
        {
        }

        public TrackFragmentBaseMediaDecodeTimeBox(FullBoxFields fields, UInt64 baseMediaDecodeTime) : base(fields) =>
            this.BaseMediaDecodeTime = baseMediaDecodeTime;

        /// <summary>
        /// The total size of the box serialized with its header
        /// </summary>
        public override ulong Size => base.Size + (this.Version == 1 ? (uint)sizeof(UInt64) : (uint)sizeof(UInt32));

        public override BoxType Type => BoxType.TrackFragmentDecodeTimeType;

        public UInt64 BaseMediaDecodeTime { get; }

        /// <summary>
        /// Serializes the box into specified data <paramref name="target" />
        /// </summary>
        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            if (this.Version == 1)
            {
                BigEndianSerializer.Serialize(this.BaseMediaDecodeTime, target);
            }
            else
            {
                BigEndianSerializer.Serialize((uint)this.BaseMediaDecodeTime, target);
            }
        }

        /// <summary>
        /// Deserializes <see cref="TrackFragmentBaseMediaDecodeTimeBox"/> instance from the data provider
        /// </summary>
        public static TrackFragmentBaseMediaDecodeTimeBox Deserialize(ByteArraySpan source) {
            var reader = new ByteSequenceReader(source);
            var fields = ReadVersionAndFlags(reader);
            // Only the flags are checked. Any version is accepted, and every version other than 1
            // is read as 32-bit.
            fields.ThrowIfInvalidBoxFlags(0);

            UInt64 baseMediaDecodeTime = 0;

            if (fields.Version == 1)
            {
                // The value is read as signed and then cast, which keeps the bit pattern, so
                // values above long.MaxValue come back unchanged.
                baseMediaDecodeTime = (UInt64) reader.DeserializeInt64();
            }
            else
            {
                baseMediaDecodeTime = reader.DeserializeUInt32();
            }
            
            return new TrackFragmentBaseMediaDecodeTimeBox(fields, baseMediaDecodeTime);
        }
    }
}
