/*
 * Reads and writes an MP4 track run box: a version-0 full box with a sample count, an optional
 * data offset and first-sample flags, then up to four 32-bit fields per sample. Presence of each
 * optional part is encoded in the box flags; the public constructor computes them from which
 * arguments are non-null and validates list lengths, and Deserialize turns the header flags back
 * into nullable values and lists before calling that same constructor. Size, Serialize and
 * Deserialize share one field order, with per-sample fields interleaved sample by sample.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class TrackFragmentRunBox : FullBox
    {
        [Flags]
        private enum TrackRunFlags : uint
        {
            DataOffsetPresent = 0x00000001,
            FirstSampleFlagsPresent = 0x00000004,
            SampleDurationPresent = 0x00000100,
            SampleSizePresent = 0x00000200,
            SampleFlagsPresent = 0x00000400,
            SampleCompositionTimeOffsetsPresent = 0x00000800
        }

        /// <summary>
        /// A null list means that field is absent for every sample; a non-null durations, sizes or
        /// flags list must hold exactly sampleCount entries or Parameter.Requires rejects it.
        /// </summary>
        public TrackFragmentRunBox(uint sampleCount, int? dataOffset, SampleFlags? firstSampleFlags,
            IReadOnlyList<uint> sampleDurations, IReadOnlyList<uint> sampleSizes, IReadOnlyList<SampleFlags> sampleFlags, IReadOnlyList<uint> sampleCompositionTimeOffsets)
            : base(0, (uint)GetFlags(dataOffset, firstSampleFlags, sampleDurations, sampleSizes, sampleFlags, sampleCompositionTimeOffsets))
        {
            if (sampleDurations != null)
            {
                Parameter.Requires(sampleDurations.Count == sampleCount);
            }

            if (sampleSizes != null)
            {
                Parameter.Requires(sampleSizes.Count == sampleCount);
            }

            if (sampleFlags != null)
            {
                Parameter.Requires(sampleFlags.Count == sampleCount);
            }

            SampleCount = sampleCount;
            DataOffset = dataOffset;
            FirstSampleFlags = firstSampleFlags;
            SampleDurations = sampleDurations;
            SampleSizes = sampleSizes;
            SampleFlags = sampleFlags;
            SampleCompositionTimeOffsets = sampleCompositionTimeOffsets;
        }

        /// <summary>
        /// Per-sample fields cost 4 bytes each per sample; for example, 3 samples with durations
        /// and sizes plus a data offset give 4 + 4 + 3 × 8 = 32 bytes beyond base.Size.
        /// </summary>
        public override ulong Size => base.Size +
                                      4 + // sample count
                                      (uint)(DataOffset.HasValue ? 4 : 0) + // data offset
                                      (uint)(FirstSampleFlags.HasValue ? 4 : 0) + // first sample flag
                                      SampleCount * ((SampleDurations == null ? 0u : 4u) + // per-sample fields
                                                    (SampleSizes == null ? 0u : 4u) +
                                                    (SampleFlags == null ? 0u : 4u) +
                                                    (SampleCompositionTimeOffsets == null ? 0u : 4u));

        public override BoxType Type => BoxType.TrackFragmentRunType;

        public uint SampleCount { get; }

        /// <summary>
        /// Signed, unlike the other fields, and written and read as a 32-bit signed integer.
        /// </summary>
        public int? DataOffset { get; }

        public SampleFlags? FirstSampleFlags { get; }

        public IReadOnlyList<uint> SampleDurations { get; }

        public IReadOnlyList<uint> SampleSizes { get; }

        public IReadOnlyList<SampleFlags> SampleFlags { get; }

        public IReadOnlyList<uint> SampleCompositionTimeOffsets { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            // Sample count comes first and is written even when no per-sample field is present.
            BigEndianSerializer.Serialize(SampleCount, target);

            if (DataOffset.HasValue)
            {
                BigEndianSerializer.Serialize(DataOffset.Value, target);
            }

            if (FirstSampleFlags.HasValue)
            {
                BigEndianSerializer.Serialize((uint)FirstSampleFlags.Value, target);
            }

            // Fields are interleaved per sample (duration, size, flags, composition offset for
            // sample 0, then sample 1, and so on), not written as whole columns; Deserialize reads
            // them in the same order.
            for (int i = 0; i < SampleCount; i++)
            {
                if (SampleDurations != null)
                {
                    BigEndianSerializer.Serialize(SampleDurations[i], target);
                }

                if (SampleSizes != null)
                {
                    BigEndianSerializer.Serialize(SampleSizes[i], target);
                }

                if (SampleFlags != null)
                {
                    BigEndianSerializer.Serialize((uint)SampleFlags[i], target);
                }

                if (SampleCompositionTimeOffsets != null)
                {
                    BigEndianSerializer.Serialize(SampleCompositionTimeOffsets[i], target);
                }
            }
        }

        public static TrackFragmentRunBox Deserialize(ByteArraySpan source)
        {
            var reader = new ByteSequenceReader(source);

            var fields = ReadVersionAndFlags(reader);

            fields.ThrowIfInvalidBoxVersion(0);

            uint sampleCount = BigEndianDeserializer.DeserializeUInt32(reader);

            // Only these flags drive what follows; the lists below are allocated only when their
            // bit is set, so absent fields stay null.
            uint flags = fields.Flags;
            
            int? dataOffset = IsFlagSet((TrackRunFlags)flags, TrackRunFlags.DataOffsetPresent)
                    ? BigEndianDeserializer.DeserializeInt32(reader)
                    : (int?)null;

            // First-sample flags are read as a raw 32-bit value and cast to SampleFlags.
            SampleFlags? firstSampleFlags = IsFlagSet((TrackRunFlags)flags, TrackRunFlags.FirstSampleFlagsPresent)
                    ? (SampleFlags)BigEndianDeserializer.DeserializeUInt32(reader)
                    : (SampleFlags?)null;

            var sampleDurations = IsFlagSet((TrackRunFlags)flags, TrackRunFlags.SampleDurationPresent)
                                    ? new List<uint>()
                                    : null;

            var sampleSizes = IsFlagSet((TrackRunFlags)flags, TrackRunFlags.SampleSizePresent)
                                    ? new List<uint>()
                                    : null;

            var sampleFlags = IsFlagSet((TrackRunFlags)flags, TrackRunFlags.SampleFlagsPresent)
                                    ? new List<SampleFlags>()
                                    : null;

            var sampleCompositionTimeOffsets = IsFlagSet((TrackRunFlags)flags, TrackRunFlags.SampleCompositionTimeOffsetsPresent)
                ? new List<uint>()
                : null;

            // The null-conditional calls skip absent fields entirely, so no bytes are read for
            // them; the loop count comes from the sample count in the stream.
            for (int i = 0; i < sampleCount; i++)
            {
                sampleDurations?.Add(BigEndianDeserializer.DeserializeUInt32(reader));
                sampleSizes?.Add(BigEndianDeserializer.DeserializeUInt32(reader));
                sampleFlags?.Add((SampleFlags)BigEndianDeserializer.DeserializeUInt32(reader));
                sampleCompositionTimeOffsets?.Add(BigEndianDeserializer.DeserializeUInt32(reader));
            }

            // Goes through the public constructor, so the flags are recomputed from presence: bits
            // outside TrackRunFlags in the source are not kept, and the list lengths are checked
            // again.
            return new TrackFragmentRunBox(sampleCount, dataOffset, firstSampleFlags, sampleDurations, sampleSizes, sampleFlags, sampleCompositionTimeOffsets);
        }

        /// <summary>
        /// True only when every bit of flagToCheck is set in flags.
        /// </summary>
        private static bool IsFlagSet(TrackRunFlags flags, TrackRunFlags flagToCheck) =>
            (flags & flagToCheck) == flagToCheck;

        /// <summary>
        /// Maps each non-null argument to its bit; for example, dataOffset plus sampleSizes gives
        /// 0x000001 | 0x000200 = 0x000201. Unlike the fragment header, no extra bit is added.
        /// </summary>
        private static TrackRunFlags GetFlags(int? dataOffset, SampleFlags? firstSampleFlags, IReadOnlyList<uint> sampleDurations, IReadOnlyList<uint> sampleSizes, IReadOnlyList<SampleFlags> sampleFlags,
            IReadOnlyList<uint> sampleCompositionTimeOffsets)
        {
            return (TrackRunFlags)((dataOffset.HasValue ? 0x000001 : 0) |
                                   (firstSampleFlags.HasValue ? 0x000004 : 0) |
                                   (sampleDurations != null ? 0x000100 : 0) |
                                   (sampleSizes != null ? 0x000200 : 0) |
                                   (sampleFlags != null ? 0x000400 : 0) |
                                   (sampleCompositionTimeOffsets != null ? 0x000800 : 0));
        }
    }
}
