/*
 * Models the movie-header box and converts it to and from bytes, with the time and duration fields
 * 32 or 64 bits wide depending on the full-box version. The public constructor builds a version 0
 * box. Deserialize keeps the version it reads, so a parsed version 1 header is written back with
 * 64-bit fields. Only the times, timescale, duration and next track id are stored. Every other
 * field is skipped on read and written from fixed values on write, so input values in those slots
 * are not carried over.
 */
using System;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// - FullBoxHeader
    /// <br/>- UInt32/64: CreationTime
    /// <br/>- UInt32/64: ModificationTime
    /// <br/>- UInt32: Timescale
    /// <br/>- UInt32/64: Duration
    /// <br/>- UInt32: FixedTemplate
    /// <br/>- UInt16: FixedVolume
    /// <br/>- UInt16: Reserved
    /// <br/>- UInt32 x 2: Reserved
    /// <br/>- UInt32 x 9: UnityMatrix
    /// <br/>- UInt32 x 6: Predefined
    /// <br/>- UInt32: NextTrackId
    /// </summary>
    internal class MovieHeaderBox : FullBox
    {
        /// <summary>
        /// Builds a box with version 0 and flags 0, so Serialize throws OverflowException if either
        /// time or the duration does not fit in 32 bits.
        /// </summary>
        public MovieHeaderBox(
            ulong creationTime,
            ulong modificationTime,
            uint timescale,
            ulong duration,
            uint nextTrackId)
            : this(new FullBoxFields(0, 0), creationTime, modificationTime, timescale, duration, nextTrackId)
        {
        }

        /// <summary>
        /// Used by Deserialize to carry over the version and flags read from the data.
        /// </summary>
        private MovieHeaderBox(FullBoxFields fields, ulong creationTime, ulong modificationTime, uint timescale, ulong duration, uint nextTrackId)
            : base(fields.Version, fields.Flags)
        {
            CreationTime = creationTime;
            ModificationTime = modificationTime;
            Timescale = timescale;
            Duration = duration;
            NextTrackId = nextTrackId;
        }

        /// <summary>
        /// Each version-dependent field counts 8 bytes at version 1 and 4 bytes otherwise. The
        /// content after the full-box header is therefore 96 bytes at version 0
        /// (4+4+4+4+4+2+2+8+36+24+4) and 108 bytes at version 1 (8+8+4+8+4+2+2+8+36+24+4).
        /// </summary>
        public override ulong Size => base.Size + (Version == 1 ? 8UL : 4UL) + (Version == 1 ? 8UL : 4UL) + 4UL + (Version == 1 ? 8UL : 4UL) + 4UL + 2UL + 2UL + 8UL + (9UL * 4UL) + (6UL * 4UL) + 4UL;

        public override BoxType Type => BoxType.MovieHeaderType;

        public ulong CreationTime { get; }

        public ulong ModificationTime { get; }

        public uint Timescale { get; }

        public ulong Duration { get; }

        public uint NextTrackId { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            if (Version == 1)
            {
                BigEndianSerializer.Serialize(CreationTime, target);
                BigEndianSerializer.Serialize(ModificationTime, target);
            }
            else
            {
                // The checked casts make a value above uint.MaxValue throw instead of being cut to
                // its low 32 bits.
                BigEndianSerializer.Serialize(checked((uint)CreationTime), target);
                BigEndianSerializer.Serialize(checked((uint)ModificationTime), target);
            }

            BigEndianSerializer.Serialize(Timescale, target);
            if (Version == 1)
                BigEndianSerializer.Serialize(Duration, target);
            else
                BigEndianSerializer.Serialize(checked((uint)Duration), target);
            // Fills the FixedTemplate, FixedVolume and first reserved slots with constants. Two
            // reserved zero words, the nine matrix words and six zero predefined words follow.
            BigEndianSerializer.Serialize(65536, target);
            BigEndianSerializer.Serialize((ushort)256, target);
            BigEndianSerializer.Serialize((ushort)0, target); // Reserved
            for (var i = 0; i < 2; i++)
                BigEndianSerializer.Serialize(0u, target);
            foreach (var value in UnityMatrix)
                BigEndianSerializer.Serialize(value, target);
            for (var i = 0; i < 6; i++) // Predefined
                BigEndianSerializer.Serialize(0u, target);
            BigEndianSerializer.Serialize(NextTrackId, target);
        }

        /// <summary>
        /// Asks the data provider for exactly contentDataSize bytes and reads them as the full-box
        /// header followed by the fields at the widths of that version. Any version other than 0 or
        /// 1 throws.
        /// </summary>
        public static MovieHeaderBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
        {
            var contentSpan = dataProvider(contentDataSize);
            var reader = new ByteSequenceReader(contentSpan.ToByteArraySpan());

            var versionAndFlags = ReadVersionAndFlags(reader);
            ulong creationTime;
            ulong modificationTime;
            uint timescale;
            ulong duration;
            if (versionAndFlags.Version == 0)
            {
                creationTime = BigEndianDeserializer.DeserializeUInt32(reader);
                modificationTime = BigEndianDeserializer.DeserializeUInt32(reader);
                timescale = BigEndianDeserializer.DeserializeUInt32(reader);
                duration = BigEndianDeserializer.DeserializeUInt32(reader);
            }
            else if (versionAndFlags.Version == 1)
            {
                creationTime = BigEndianDeserializer.DeserializeUInt64(reader);
                modificationTime = BigEndianDeserializer.DeserializeUInt64(reader);
                timescale = BigEndianDeserializer.DeserializeUInt32(reader);
                duration = BigEndianDeserializer.DeserializeUInt64(reader);
            }
            else
            {
                throw new GeneralMediaException($"Unsupported mvhd box version: {versionAndFlags.Version}");
            }

            // Skips 76 bytes covering the template, volume, reserved, matrix and predefined
            // fields, which are not kept because Serialize writes them from constants.
            const uint bytesInMiddle = 4 + 2 + 2 + (2 * 4) + (9 * 4) + (6 * 4);
            reader.Read(bytesInMiddle);

            var nextTrackId = BigEndianDeserializer.DeserializeUInt32(reader);

            return new MovieHeaderBox(versionAndFlags, creationTime, modificationTime, timescale, duration, nextTrackId);
        }

        /// <summary>
        /// The nine words Serialize writes into the matrix slot, in this order.
        /// </summary>
        private static readonly uint[] UnityMatrix = { 0x00010000, 0, 0, 0, 0x00010000, 0, 0, 0, 0x40000000 };
    }
}
