/*
 * Reads and writes an MP4 track fragment header box: a version-0 full box whose body is a track id
 * followed by up to five optional fields, each present only when its bit is set in the box flags.
 * The public constructor derives those flags from which arguments are non-null, while Deserialize
 * reads the flags first, uses them to decide which fields to read, and passes them unchanged to a
 * private constructor. Size, Serialize and Deserialize must follow the same field order and
 * presence rules, or the written length and the parsed layout go out of step.
 */
using System;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class TrackFragmentHeaderBox : FullBox
    {
        /// <summary>
        /// Each presence bit except DefaultBaseIsMoof gates one optional field in Size, Serialize
        /// and Deserialize.
        /// </summary>
        [Flags]
        private enum TrackFragmentFlags : uint
        {
            BaseDataOffsetPresent = 0x00000001,
            SampleDescriptionIndexPresent = 0x00000002,
            DefaultSampleDurationPresent = 0x00000008,
            DefaultSampleSizePresent = 0x00000010,
            DefaultSampleFlagsPresent = 0x00000020,
            DefaultBaseIsMoof = 0x00020000
        }

        /// <summary>
        /// Flags are computed in the base call from which arguments are non-null, so callers
        /// control presence only by passing null or a value.
        /// </summary>
        public TrackFragmentHeaderBox(uint trackId, ulong? baseDataOffset, uint? sampleDescriptionIndex, uint? defaultSampleDuration, uint? defaultSampleSize, SampleFlags? defaultSampleFlags)
            : base(0, (uint)GetFlags(baseDataOffset, sampleDescriptionIndex, defaultSampleDuration, defaultSampleSize, defaultSampleFlags))
        {
            TrackId = trackId;
            BaseDataOffset = baseDataOffset;
            SampleDescriptionIndex = sampleDescriptionIndex;
            DefaultSampleDuration = defaultSampleDuration;
            DefaultSampleSize = defaultSampleSize;
            DefaultSampleFlags = defaultSampleFlags;
        }

        /// <summary>
        /// Used by Deserialize so the flags read from the source are kept as is, including
        /// DefaultBaseIsMoof and any bit not listed in TrackFragmentFlags, instead of being
        /// recomputed from the fields.
        /// </summary>
        private TrackFragmentHeaderBox(uint trackId, ulong? baseDataOffset, uint? sampleDescriptionIndex, uint? defaultSampleDuration, uint? defaultSampleSize, SampleFlags? defaultSampleFlags,
            TrackFragmentFlags trackFragmentFlags)
            : base(0, (uint)trackFragmentFlags)
        {
            TrackId = trackId;
            BaseDataOffset = baseDataOffset;
            SampleDescriptionIndex = sampleDescriptionIndex;
            DefaultSampleDuration = defaultSampleDuration;
            DefaultSampleSize = defaultSampleSize;
            DefaultSampleFlags = defaultSampleFlags;
        }

        /// <summary>
        /// Adds 4 bytes for the track id, 8 for a base data offset and 4 for each other present
        /// field; with all five present the body is 4+8+4+4+4+4 = 28 bytes beyond base.Size.
        /// </summary>
        public override ulong Size => base.Size +
                                      4 +
                                      (uint)(BaseDataOffset.HasValue ? 8 : 0) +
                                      (uint)(SampleDescriptionIndex.HasValue ? 4 : 0) +
                                      (uint)(DefaultSampleDuration.HasValue ? 4 : 0) +
                                      (uint)(DefaultSampleSize.HasValue ? 4 : 0) +
                                      (uint)(DefaultSampleFlags.HasValue ? 4 : 0);

        public override BoxType Type => BoxType.TrackFragmentHeaderType;

        public uint TrackId { get; }

        public ulong? BaseDataOffset { get; }

        public uint? SampleDescriptionIndex { get; }

        public uint? DefaultSampleDuration { get; }

        public uint? DefaultSampleSize { get; }

        public SampleFlags? DefaultSampleFlags { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            BigEndianSerializer.Serialize(TrackId, target);

            // Optional fields are written in flag-bit order, the same order Deserialize reads
            // them; absent ones take no bytes.
            if (BaseDataOffset.HasValue)
            {
                BigEndianSerializer.Serialize(BaseDataOffset.Value, target);
            }

            if (SampleDescriptionIndex.HasValue)
            {
                BigEndianSerializer.Serialize(SampleDescriptionIndex.Value, target);
            }

            if (DefaultSampleDuration.HasValue)
            {
                BigEndianSerializer.Serialize(DefaultSampleDuration.Value, target);
            }

            if (DefaultSampleSize.HasValue)
            {
                BigEndianSerializer.Serialize(DefaultSampleSize.Value, target);
            }

            if (DefaultSampleFlags.HasValue)
            {
                // SampleFlags is written as its raw 32-bit value.
                BigEndianSerializer.Serialize((uint)DefaultSampleFlags.Value, target);
            }
        }

        public static TrackFragmentHeaderBox Deserialize(ByteArraySpan source)
        {
            var reader = new ByteSequenceReader(source);

            var fields = ReadVersionAndFlags(reader);

            // True only when every bit of flag is present in the header flags.
            bool IsFlagSet(TrackFragmentFlags flag) => (fields.Flags & (uint)flag) == (uint)flag;

            // The version check runs before any field is read, so the 32-bit layout below is
            // parsed only after it passes.
            fields.ThrowIfInvalidBoxVersion(0);

            var trackId = BigEndianDeserializer.DeserializeUInt32(reader);

            ulong? baseDataOffset = null;
            if (IsFlagSet(TrackFragmentFlags.BaseDataOffsetPresent))
            {
                baseDataOffset = BigEndianDeserializer.DeserializeUInt64(reader);
            }

            uint? sampleDescriptionIndex = null;
            if (IsFlagSet(TrackFragmentFlags.SampleDescriptionIndexPresent))
            {
                sampleDescriptionIndex = BigEndianDeserializer.DeserializeUInt32(reader);
            }

            uint? defaultSampleDuration = null;
            if (IsFlagSet(TrackFragmentFlags.DefaultSampleDurationPresent))
            {
                defaultSampleDuration = BigEndianDeserializer.DeserializeUInt32(reader);
            }

            uint? defaultSampleSize = null;
            if (IsFlagSet(TrackFragmentFlags.DefaultSampleSizePresent))
            {
                defaultSampleSize = BigEndianDeserializer.DeserializeUInt32(reader);
            }

            SampleFlags? defaultSampleFlags = null;
            if (IsFlagSet(TrackFragmentFlags.DefaultSampleFlagsPresent))
            {
                defaultSampleFlags = (SampleFlags)BigEndianDeserializer.DeserializeUInt32(reader);
            }

            return new TrackFragmentHeaderBox(trackId, baseDataOffset, sampleDescriptionIndex, defaultSampleDuration, defaultSampleSize,
                defaultSampleFlags, (TrackFragmentFlags)fields.Flags);
        }

        /// <summary>
        /// Sets one bit per non-null argument and always adds 0x00020000 (DefaultBaseIsMoof); for
        /// example, only defaultSampleDuration set gives 0x00000008 | 0x00020000 = 0x00020008.
        /// </summary>
        private static TrackFragmentFlags GetFlags(ulong? baseDataOffset, uint? sampleDescriptionIndex, uint? defaultSampleDuration, uint? defaultSampleSize, SampleFlags? defaultSampleFlags)
        {
            return (TrackFragmentFlags)((baseDataOffset.HasValue ? 0x00000001u : 0u) |
                                        (sampleDescriptionIndex.HasValue ? 0x00000002u : 0u) |
                                        (defaultSampleDuration.HasValue ? 0x00000008u : 0u) |
                                        (defaultSampleSize.HasValue ? 0x00000010u : 0u) |
                                        (defaultSampleFlags.HasValue ? 0x00000020u : 0u) |
                                        0x00020000u);
        }
    }
}
