/*
 * Reads and writes the movie-wide header: times, timescale, duration and the next track ID.
 * Deserialize accepts the version 0 or version 1 layout and narrows any 64-bit time to 32 bits. It
 * skips the fixed middle fields and keeps only the flags from the parsed full-box fields.
 * Serialize always emits the version 0 layout with constants in the middle fields, so a parsed box
 * is written back as version 0 whatever its input version was.
 */
using System;
using Telvonex.MediaStreaming.Serialization;
using Math = System.Math;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Box containing declarations about the entire ISO file
    /// Status: <see cref="BoxStatus.Read"/>
    /// </summary>
    internal class MovieHeaderBox : FullBox
    {
        /// <summary>
        /// Nine entries, written in order as the matrix field; they are never taken from input.
        /// </summary>
        private readonly static uint[] UnityMatrix =
        {
            0x00010000, 0, 0,
            0, 0x00010000, 0,
            0, 0, 0x40000000
        };

        public MovieHeaderBox(uint creationTime,
            uint modificationTime,
            uint timescale,
            uint duration,
            uint nextTrackId) : this(new FullBoxFields(0, 0), creationTime, modificationTime, timescale, duration, nextTrackId)
        {
        }

        /// <summary>
        /// The flags that were read are kept, but the box is always written as version 0 with the
        /// 32-bit layout.
        /// </summary>
        private MovieHeaderBox(FullBoxFields fields, uint creationTime,
            uint modificationTime,
            uint timescale,
            uint duration,
            uint nextTrackId) : base (0, fields.Flags)
        {
            CreationTime = creationTime;
            ModificationTime = modificationTime;
            Timescale = timescale;
            Duration = duration;
            NextTrackId = nextTrackId;
        }

        /// <summary>
        /// The base header plus 20 (five 32-bit values, including the constant after duration), 4
        /// (two 16-bit values), 8 (two zero words counted as one ulong), 36 (matrix), 24 (six zero
        /// words) and 4 (next track ID), giving base + 96. This matches what Serialize writes.
        /// </summary>
        public override ulong Size =>
            base.Size + sizeof(uint) + sizeof(uint) + sizeof(uint) + sizeof(uint) + sizeof(uint) + sizeof(ushort) +
            sizeof(ushort) + sizeof(ulong) + 9 * sizeof(uint) + 6 * sizeof(uint) + sizeof(uint);

        public override BoxType Type => BoxType.MovieHeaderType;

        public uint CreationTime { get; }

        public uint ModificationTime {get;}

        public uint Timescale { get; }

        public uint Duration { get; }

        public uint NextTrackId { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            BigEndianSerializer.Serialize(CreationTime, target);
            BigEndianSerializer.Serialize(ModificationTime, target);
            BigEndianSerializer.Serialize(Timescale, target);
            BigEndianSerializer.Serialize(Duration, target);
            // These middle values are constants and are not read from the instance.
            BigEndianSerializer.Serialize((uint) 0x00010000, target);
            BigEndianSerializer.Serialize((ushort) 0x0100, target);
            BigEndianSerializer.Serialize((ushort) 0, target);
            for (int i = 0; i < 2; i++)
            {
                BigEndianSerializer.Serialize((uint) 0, target);
            }

            foreach (uint matrix in UnityMatrix)
            {
                BigEndianSerializer.Serialize(matrix, target);
            }

            for (int i = 0; i < 6; i++)
            {
                BigEndianSerializer.Serialize((uint) 0, target);
            }

            BigEndianSerializer.Serialize(NextTrackId, target);
        }

        public static MovieHeaderBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
        {
            DataSpan dataSpan = dataProvider(contentDataSize);
            ByteSequenceReader deserializer = new ByteSequenceReader(dataSpan.ToByteArraySpan());
            FullBoxFields fields = ReadVersionAndFlags(deserializer);

            // Only version 1 selects 64-bit times; any other version is read with the 32-bit
            // layout.
            bool is64Bit = fields.Version == 1;
            uint creationTime = ReadTime(deserializer, is64Bit);
            uint modificationTime = ReadTime(deserializer, is64Bit);
            // The timescale is 32 bits in both layouts, so it is read directly and is not
            // validated here.
            uint timescale = BigEndianDeserializer.DeserializeUInt32(deserializer);
            uint duration = ReadTime(deserializer, is64Bit);

            // 4 + 2 + 2 + 8 + 36 + 24 = 76 bytes are skipped; these are exactly the fields that
            // Serialize fills with constants, so their input values are not kept.
            const int reservedFieldsSize = sizeof(uint) + sizeof(ushort) + sizeof(ushort) + 2 * sizeof(uint)
                + 9 * sizeof(uint) + 6 * sizeof(uint);
            deserializer.Read(reservedFieldsSize);

            uint nextTrackId = BigEndianDeserializer.DeserializeUInt32(deserializer);

            return new MovieHeaderBox(fields, creationTime, modificationTime,
                timescale, duration, nextTrackId);
        }

        private static uint ReadTime(ByteSequenceReader deserializer, bool is64Bit)
        {
            if (!is64Bit)
            {
                return BigEndianDeserializer.DeserializeUInt32(deserializer);
            }

            ulong high = BigEndianDeserializer.DeserializeUInt32(deserializer);
            ulong low = BigEndianDeserializer.DeserializeUInt32(deserializer);
            // Times above 32 bits are clamped; for example, high 1 and low 0 make 4294967296,
            // which is stored as 4294967295, while high 0 leaves low unchanged.
            return (uint) Math.Min((high << 32) | low, uint.MaxValue);
        }
    }
}
