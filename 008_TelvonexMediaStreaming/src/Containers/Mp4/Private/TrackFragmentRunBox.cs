/*
 * Models a track run box: a sample count, an optional data offset and first-sample flags, then a
 * table with one row per sample. Each of the table's columns (duration, size, flags, composition
 * offset) is present or absent for the whole run. Each present column is a list indexed by sample,
 * and the flag bits in the box header record which columns exist. Boxes built here are always
 * version 1, so composition offsets are written signed; Deserialize accepts versions 0 and 1 and
 * widens offsets to long in both cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class TrackFragmentRunBox :
    FullBox
{
    /// <summary>
    /// Flag bits announcing which optional fields and per-sample columns are in the payload.
    /// </summary>
    [Flags]
    private enum TrackRunFlags : uint
    {
        DataOffsetPresent = 0x000001,
        FirstSampleFlagsPresent = 0x000004,
        SampleDurationPresent = 0x000100,
        SampleSizePresent = 0x000200,
        SampleFlagsPresent = 0x000400,
        SampleCompositionTimeOffsetsPresent = 0x000800
    }

    private const byte Version0 = 0;
    private const byte Version1 = 1;
    /// <summary>
    /// Deserialize rejects any version not in this set before reading further.
    /// </summary>
    private static readonly IEnumerable<byte> SupportedVersions = new[] { Version0, Version1 };

    /// <summary>
    /// The flags come from which arguments are non-null, so a null list drops that column for every
    /// sample.
    /// </summary>
    public TrackFragmentRunBox(
        uint sampleCount,
        int? dataOffset,
        SampleFlags? firstSampleFlags,
        IReadOnlyList<uint>? sampleDurations,
        IReadOnlyList<uint>? sampleSizes,
        IReadOnlyList<SampleFlags>? sampleFlags,
        IReadOnlyList<long>? sampleCompositionTimeOffsets
    ) : base(
        Version1,
        (uint)GetFlags(
            dataOffset,
            firstSampleFlags,
            sampleDurations,
            sampleSizes,
            sampleFlags,
            sampleCompositionTimeOffsets
        )
    )
    {
        // The durations, sizes and flags lists must each hold exactly sampleCount entries, since
        // Serialize indexes them from 0 to SampleCount - 1.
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
    /// Counts 4 bytes for the sample count, 4 for each optional header field, then 4 bytes per
    /// present column per sample. For example, 3 samples with durations and sizes and no other
    /// fields give base.Size + 4 + 3 * 8 = base.Size + 28.
    /// </summary>
    public override ulong Size =>
        base.Size +
        4 +
        (DataOffset == null ? (uint)0 : 4) +
        (FirstSampleFlags == null ? (uint)0 : 4) +
        SampleCount * (
            (SampleDurations == null ? 0u : 4) +
            (SampleSizes == null ? 0u : 4) +
            (SampleFlags == null ? 0u : 4) +
            (SampleCompositionTimeOffsets == null ? 0u : 4)
        );

    public override BoxType Type => BoxType.TrackFragmentRunType;

    public uint SampleCount { get; }

    public int? DataOffset { get; }

    public SampleFlags? FirstSampleFlags { get; }

    public IReadOnlyList<uint>? SampleDurations { get; }

    public IReadOnlyList<uint>? SampleSizes { get; }

    public IReadOnlyList<SampleFlags>? SampleFlags { get; }

    public IReadOnlyList<long>? SampleCompositionTimeOffsets { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        BigEndianSerializer.Serialize(SampleCount, target);
        if (DataOffset != null)
        {
            BigEndianSerializer.Serialize(DataOffset.Value, target);
        }

        if (FirstSampleFlags != null)
        {
            BigEndianSerializer.Serialize((uint)FirstSampleFlags.Value, target);
        }

        // Columns are interleaved per sample, in the same order Deserialize reads them: duration,
        // size, flags, composition offset.
        for (var sampleIndex = 0; sampleIndex < SampleCount; ++sampleIndex)
        {
            if (SampleDurations != null)
            {
                BigEndianSerializer.Serialize(SampleDurations[sampleIndex], target);
            }

            if (SampleSizes != null)
            {
                BigEndianSerializer.Serialize(SampleSizes[sampleIndex], target);
            }

            if (this.SampleFlags != null)
            {
                BigEndianSerializer.Serialize((uint)this.SampleFlags[sampleIndex], target);
            }

            if (SampleCompositionTimeOffsets != null)
            {
                var timeOffset = SampleCompositionTimeOffsets[sampleIndex];

                // Offsets are held as long but written as signed 32-bit values. An out-of-range
                // value throws after earlier samples have already been written to target.
                if (timeOffset is > int.MaxValue or < int.MinValue)
                {
                    throw new GeneralMediaException("Composition offset value was either too large or too small.");
                }

                BigEndianSerializer.Serialize((int)SampleCompositionTimeOffsets[sampleIndex], target);
            }
        }
    }

    public static TrackFragmentRunBox Deserialize(ByteArraySpan source)
    {
        var byteSequence = new ByteSequenceReader(source);
        var versionAndFlags = ReadVersionAndFlags(byteSequence);

        // Checked here so the switch below only sees versions 0 and 1.
        if (SupportedVersions.All(version => version != versionAndFlags.Version))
        {
            throw new GeneralMediaException($"Unsupported box version: {versionAndFlags.Version}");
        }

        var sampleCount = BigEndianDeserializer.DeserializeUInt32(byteSequence);
        // Only the bits named in TrackRunFlags are looked at; any others are dropped, because the
        // new box recomputes its flags from the lists.
        var flags = (TrackRunFlags)versionAndFlags.Flags;
        var dataOffset = IsFlagSet(flags, TrackRunFlags.DataOffsetPresent)
            ? BigEndianDeserializer.DeserializeInt32(byteSequence)
            : default(int?);

        var firstSampleFlags = IsFlagSet(flags, TrackRunFlags.FirstSampleFlagsPresent)
            ? (SampleFlags?)BigEndianDeserializer.DeserializeUInt32(byteSequence)
            : null;

        // A list is created only for a column announced by the flags; the null-conditional Add
        // calls below then skip absent columns.
        var sampleDurations = IsFlagSet(flags, TrackRunFlags.SampleDurationPresent) ? new List<uint>() : null;
        var sampleSizes = IsFlagSet(flags, TrackRunFlags.SampleSizePresent) ? new List<uint>() : null;
        var sampleFlags = IsFlagSet(flags, TrackRunFlags.SampleFlagsPresent) ? new List<SampleFlags>() : null;
        var compositionOffsets = IsFlagSet(flags, TrackRunFlags.SampleCompositionTimeOffsetsPresent)
            ? new List<long>()
            : null;

        for (var i = 0; i < sampleCount; ++i)
        {
            sampleDurations?.Add(BigEndianDeserializer.DeserializeUInt32(byteSequence));
            sampleSizes?.Add(BigEndianDeserializer.DeserializeUInt32(byteSequence));
            sampleFlags?.Add((SampleFlags)BigEndianDeserializer.DeserializeUInt32(byteSequence));
            // Version 0 reads the offset unsigned and version 1 reads it signed, so the bytes FF
            // FF FF FF become 4294967295 and -1 respectively. Because the returned box is version
            // 1, a version 0 offset above int.MaxValue throws when it is serialized again.
            switch (versionAndFlags.Version)
            {
                case Version0:
                    compositionOffsets?.Add(BigEndianDeserializer.DeserializeUInt32(byteSequence));
                    break;
                case Version1:
                    compositionOffsets?.Add(BigEndianDeserializer.DeserializeInt32(byteSequence));
                    break;
                default:
                    throw Asserter.FailException(
                        $"Unexpected version '{versionAndFlags.Version}' encountered.");
            }
        }

        return new TrackFragmentRunBox(
            sampleCount,
            dataOffset,
            firstSampleFlags,
            sampleDurations,
            sampleSizes,
            sampleFlags,
            compositionOffsets
        );
    }

    /// <summary>
    /// True only when every bit of flagToCheck is set in flags.
    /// </summary>
    private static bool IsFlagSet(TrackRunFlags flags, TrackRunFlags flagToCheck)
    {
        return (flags & flagToCheck) == flagToCheck;
    }

    /// <summary>
    /// Each present value or list sets its bit; for example, a data offset plus sample sizes gives
    /// 0x000001 | 0x000200 = 0x000201.
    /// </summary>
    private static TrackRunFlags GetFlags(
        int? dataOffset,
        SampleFlags? firstSampleFlags,
        IReadOnlyList<uint>? sampleDurations,
        IReadOnlyList<uint>? sampleSizes,
        IReadOnlyList<SampleFlags>? sampleFlags,
        IReadOnlyList<long>? sampleCompositionTimeOffsets
    )
    {
        return
            (dataOffset.HasValue ? TrackRunFlags.DataOffsetPresent : 0) |
            (firstSampleFlags.HasValue ? TrackRunFlags.FirstSampleFlagsPresent : 0) |
            (sampleDurations != null ? TrackRunFlags.SampleDurationPresent : 0) |
            (sampleSizes != null ? TrackRunFlags.SampleSizePresent : 0) |
            (sampleFlags != null ? TrackRunFlags.SampleFlagsPresent : 0) |
            (sampleCompositionTimeOffsets != null ? TrackRunFlags.SampleCompositionTimeOffsetsPresent : 0);
    }
}
