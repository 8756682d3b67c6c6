/*
 * Holds the per-track defaults that fragments fall back on (description index, duration, size and
 * sample flags) and converts them to and from the box form. Built boxes are version 0, flags 0,
 * and reading requires both to be zero. The body is five big-endian 32-bit values, in one fixed
 * order shared by Serialize and Deserialize.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// Sets up default values used by the movie fragments.
    /// This box is required when movie fragments are used.
    /// </summary>
    /// <inheritdoc/>
    internal class TrackExtendsBox : FullBox
    {
        public TrackExtendsBox(uint trackId, uint defaultSampleDescriptionIndex, uint defaultSampleDuration, uint defaultSampleSize, SampleFlags defaultSampleFlags) : base(0, 0)
        {
            TrackId = trackId;
            DefaultSampleDescriptionIndex = defaultSampleDescriptionIndex;
            DefaultSampleDuration = defaultSampleDuration;
            DefaultSampleSize = defaultSampleSize;
            DefaultSampleFlags = defaultSampleFlags;
        }

        /// <summary>
        /// Five uint fields add 20 bytes to the full-box header size.
        /// </summary>
        public override ulong Size => base.Size + (uint)sizeof(uint) + (uint)sizeof(uint) + (uint)sizeof(uint) + (uint)sizeof(uint) + (uint)sizeof(uint);

        public override BoxType Type => BoxType.TrackExtendsType;

        public uint TrackId { get; }

        public uint DefaultSampleDescriptionIndex { get; }

        public uint DefaultSampleDuration { get; }

        public uint DefaultSampleSize { get; }

        public SampleFlags DefaultSampleFlags { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            BigEndianSerializer.Serialize(TrackId, target);
            BigEndianSerializer.Serialize(DefaultSampleDescriptionIndex, target);
            BigEndianSerializer.Serialize(DefaultSampleDuration, target);
            BigEndianSerializer.Serialize(DefaultSampleSize, target);
            // Sample flags are written as their raw 32-bit value and Deserialize casts the same
            // value back, so the flag bits round-trip unchanged.
            BigEndianSerializer.Serialize((uint)DefaultSampleFlags, target);
        }

        /// <summary>
        /// Takes the payload span already sliced out by the caller, so it reads exactly the body
        /// and no child header.
        /// </summary>
        public static TrackExtendsBox Deserialize(ByteArraySpan source)
        {
            var sequence = new ByteSequenceReader(source);

            var fields = ReadVersionAndFlags(sequence);
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);

            var trackId = BigEndianDeserializer.DeserializeUInt32(sequence);
            var defaultSampleDescriptionIndex = BigEndianDeserializer.DeserializeUInt32(sequence);
            var defaultSampleDuration = BigEndianDeserializer.DeserializeUInt32(sequence);
            var defaultSampleSize = BigEndianDeserializer.DeserializeUInt32(sequence);
            var defaultSampleFlags = (SampleFlags)BigEndianDeserializer.DeserializeUInt32(sequence);

            return new TrackExtendsBox(trackId, defaultSampleDescriptionIndex, defaultSampleDuration, defaultSampleSize, defaultSampleFlags);
        }
    }
}
