/*
 * Holds a track's media timing values: creation time, modification time, timescale and duration,
 * all as 32-bit fields. Deserialize takes the whole payload from the provider and checks version
 * and flags against 0. It reads the four fields and passes them, with the parsed flags, to the
 * private constructor, which requires a non-zero timescale. Serialize always writes the 32-bit
 * layout followed by two 16-bit zero fields, and Size counts both.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Box that defines characteristics of the entire media in an ISO file
    /// Status: <see cref="BoxStatus.Read"/>
    /// </summary>
    internal class MediaHeaderBox : FullBox
    {
        public MediaHeaderBox(uint creationTime,
            uint modificationTime,
            uint timescale,
            uint duration) : this(new FullBoxFields(0, 0), creationTime, modificationTime, timescale, duration)
        {
        }

        private MediaHeaderBox(FullBoxFields fields, uint creationTime, uint modificationTime, uint timescale, uint duration) : base(fields.Version, fields.Flags)
        {
            // Both constructors pass through this check, so no instance carries a zero timescale.
            Parameter.Requires(timescale != 0);
            CreationTime = creationTime;
            ModificationTime = modificationTime;
            Timescale = timescale;
            Duration = duration;
        }

        /// <summary>
        /// The full-box header plus four 32-bit and two 16-bit fields, which is 16 + 4 = 20 bytes
        /// after the header.
        /// </summary>
        public override ulong Size =>
            base.Size + sizeof(uint) + sizeof(uint) + sizeof(uint) + sizeof(uint) + sizeof(ushort) + sizeof(ushort);

        public override BoxType Type => BoxType.MediaHeaderType;

        public uint CreationTime { get; }
        public uint ModificationTime { get; }
        public uint Timescale { get; }
        public uint Duration { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            BigEndianSerializer.Serialize(CreationTime, target);
            BigEndianSerializer.Serialize(ModificationTime, target);
            BigEndianSerializer.Serialize(Timescale, target);
            BigEndianSerializer.Serialize(Duration, target);
            // The two trailing 16-bit fields are always written as zero; no value for them is
            // stored on the instance.
            BigEndianSerializer.Serialize((ushort) 0, target);
            BigEndianSerializer.Serialize((ushort) 0, target);
        }

        public static MediaHeaderBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
        {
            // The whole payload is fetched at once, so the two trailing 16-bit fields leave the
            // provider even though they are never read from the span.
            DataSpan dataSpan = dataProvider(contentDataSize);
            ByteSequenceReader deserializer = new ByteSequenceReader(dataSpan.ToByteArraySpan());
            FullBoxFields fields = ReadVersionAndFlags(deserializer);
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);

            uint creationTime = BigEndianDeserializer.DeserializeUInt32(deserializer);
            uint modificationTime = BigEndianDeserializer.DeserializeUInt32(deserializer);
            uint timescale = BigEndianDeserializer.DeserializeUInt32(deserializer);
            uint duration = BigEndianDeserializer.DeserializeUInt32(deserializer);

            return new MediaHeaderBox(fields, creationTime, modificationTime, timescale, duration);
        }
    }
}
