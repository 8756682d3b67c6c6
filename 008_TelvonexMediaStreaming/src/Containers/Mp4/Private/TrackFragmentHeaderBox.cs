/*
 * Models a track fragment header box: a track ID followed by up to five optional 32- or 64-bit
 * fields, each present only when its bit is set in the box flags. The public constructor derives
 * those flags from which arguments are non-null, so the flags, Size and Serialize stay in
 * agreement. Deserialize reads the flags first and then only the fields they announce, in the same
 * order Serialize writes them. The private constructor keeps the flags exactly as read, so bits
 * this class does not model survive a parse.
 */
using System;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class TrackFragmentHeaderBox :
    FullBox
{
    /// <summary>
    /// Bit values of the box flags; each "Present" bit means the matching field follows the track
    /// ID.
    /// </summary>
    [Flags]
    private enum TrackFragmentFlags : uint
    {
        BaseDataOffsetPresent = 0x01,
        SampleDescriptionIndexPresent = 0x2,
        DefaultSampleDurationPresent = 0x8,
        DefaultSampleSizePresent = 0x10,
        DefaultSampleFlagsPresent = 0x20,
        /// <summary>
        /// Set on every box built by the public constructor; it adds no field to the payload.
        /// </summary>
        DefaultBaseIsMoof = 0x00020000
    }

    public TrackFragmentHeaderBox(
        uint trackId,
        ulong? baseDataOffset,
        uint? sampleDescriptionIndex,
        uint? defaultSampleDuration,
        uint? defaultSampleSize,
        SampleFlags? defaultSampleFlags
    ) : base(
        version: 0,
        flags: (uint)GetFlags(
            baseDataOffset,
            sampleDescriptionIndex,
            defaultSampleDuration,
            defaultSampleSize,
            defaultSampleFlags
        )
    )
    {
        TrackId = trackId;
        BaseDataOffset = baseDataOffset;
        SampleDescriptionIndex = sampleDescriptionIndex;
        DefaultSampleDuration = defaultSampleDuration;
        DefaultSampleSize = defaultSampleSize;
        DefaultSampleFlags = defaultSampleFlags;
    }

    /// <summary>
    /// Used by Deserialize, so the stored flags are the raw ones that were read rather than ones
    /// recomputed from the values.
    /// </summary>
    private TrackFragmentHeaderBox(
        uint trackId,
        ulong? baseDataOffset,
        uint? sampleDescriptionIndex,
        uint? defaultSampleDuration,
        uint? defaultSampleSize,
        SampleFlags? defaultSampleFlags,
        TrackFragmentFlags trackFragmentFlags
    ) : base(
        version: 0,
        flags: (uint)trackFragmentFlags
    )
    {
        TrackId = trackId;
        BaseDataOffset = baseDataOffset;
        SampleDescriptionIndex = sampleDescriptionIndex;
        DefaultSampleDuration = defaultSampleDuration;
        DefaultSampleSize = defaultSampleSize;
        DefaultSampleFlags = defaultSampleFlags;
    }

    /// <summary>
    /// The byte count follows the fields that are present: 4 for the track ID, 8 for the base data
    /// offset and 4 for each other non-null field. With every optional value set this is base.Size
    /// + 28; with none it is base.Size + 4.
    /// </summary>
    public override ulong Size =>
        base.Size +
        4 + // track_id
        (BaseDataOffset == null ? (uint)0 : 8) + // baseDataOffset
        (SampleDescriptionIndex == null ? (uint)0 : 4) + // sampleDescriptionIndex
        (DefaultSampleDuration == null ? (uint)0 : 4) + // defaultSampleDuration
        (DefaultSampleSize == null ? (uint)0 : 4) + // defaultSampleSize
        (DefaultSampleFlags == null ? (uint)0 : 4); // defaultSampleFlags

    public override BoxType Type => BoxType.TrackFragmentHeaderType;

    public uint TrackId { get; }

    public ulong? BaseDataOffset { get; }

    public uint? SampleDescriptionIndex { get; }

    public uint? DefaultSampleDuration { get; }

    public uint? DefaultSampleSize { get; }

    public SampleFlags? DefaultSampleFlags { get; }

    /// <summary>
    /// Writes the track ID, then each non-null optional field in the order Deserialize reads them.
    /// Skipping nulls matches the flag bits because those bits were derived from, or read
    /// alongside, the same values.
    /// </summary>
    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        BigEndianSerializer.Serialize(TrackId, target);
        if (BaseDataOffset != null)
        {
            BigEndianSerializer.Serialize(BaseDataOffset.Value, target);
        }

        if (SampleDescriptionIndex != null)
        {
            BigEndianSerializer.Serialize(SampleDescriptionIndex.Value, target);
        }

        if (DefaultSampleDuration != null)
        {
            BigEndianSerializer.Serialize(DefaultSampleDuration.Value, target);
        }

        if (DefaultSampleSize != null)
        {
            BigEndianSerializer.Serialize(DefaultSampleSize.Value, target);
        }

        if (DefaultSampleFlags != null)
        {
            // SampleFlags is written as its raw 32-bit value.
            BigEndianSerializer.Serialize((uint)DefaultSampleFlags.Value, target);
        }
    }

    public static TrackFragmentHeaderBox Deserialize(ByteArraySpan source)
    {
        var byteSequence = new ByteSequenceReader(source);
        var versionAndFlags = ReadVersionAndFlags(byteSequence);

        // Local helper that captures the flags read above; it is true only when all bits of the
        // given flag are set.
        bool IsFlagSet(TrackFragmentFlags flag) =>
            (versionAndFlags.Flags & (uint)flag) == (uint)flag;

        // Checks the version against 0 before any field is read.
        versionAndFlags.ThrowIfInvalidBoxVersion(0);

        var trackId = BigEndianDeserializer.DeserializeUInt32(byteSequence);
        ulong? baseDataOffset = null;
        if (IsFlagSet(TrackFragmentFlags.BaseDataOffsetPresent))
        {
            // The base data offset is the one 8-byte field; the other optional fields are 4 bytes
            // each.
            baseDataOffset = BigEndianDeserializer.DeserializeUInt64(byteSequence);
        }

        uint? sampleDescriptionIndex = null;
        if (IsFlagSet(TrackFragmentFlags.SampleDescriptionIndexPresent))
        {
            sampleDescriptionIndex = BigEndianDeserializer.DeserializeUInt32(byteSequence);
        }

        uint? defaultSampleDuration = null;
        if (IsFlagSet(TrackFragmentFlags.DefaultSampleDurationPresent))
        {
            defaultSampleDuration = BigEndianDeserializer.DeserializeUInt32(byteSequence);
        }

        uint? defaultSampleSize = null;
        if (IsFlagSet(TrackFragmentFlags.DefaultSampleSizePresent))
        {
            defaultSampleSize = BigEndianDeserializer.DeserializeUInt32(byteSequence);
        }

        SampleFlags? defaultSampleFlags = null;
        if (IsFlagSet(TrackFragmentFlags.DefaultSampleFlagsPresent))
        {
            defaultSampleFlags = (SampleFlags)BigEndianDeserializer.DeserializeUInt32(byteSequence);
        }

        return new TrackFragmentHeaderBox(
            trackId,
            baseDataOffset,
            sampleDescriptionIndex,
            defaultSampleDuration,
            defaultSampleSize,
            defaultSampleFlags,
            (TrackFragmentFlags)versionAndFlags.Flags
        );
    }

    /// <summary>
    /// Builds the flags from which values are present and always ORs in DefaultBaseIsMoof. For
    /// example, passing only a default sample size gives 0x10 | 0x00020000 = 0x00020010.
    /// </summary>
    private static TrackFragmentFlags GetFlags(
        ulong? baseDataOffset,
        uint? sampleDescriptionIndex,
        uint? defaultSampleDuration,
        uint? defaultSampleSize,
        SampleFlags? defaultSampleFlags
    )
    {
        return
            (baseDataOffset.HasValue ? TrackFragmentFlags.BaseDataOffsetPresent : 0) |
            (sampleDescriptionIndex.HasValue ? TrackFragmentFlags.SampleDescriptionIndexPresent : 0) |
            (defaultSampleDuration.HasValue ? TrackFragmentFlags.DefaultSampleDurationPresent : 0) |
            (defaultSampleSize.HasValue ? TrackFragmentFlags.DefaultSampleSizePresent : 0) |
            (defaultSampleFlags.HasValue ? TrackFragmentFlags.DefaultSampleFlagsPresent : 0) |
            TrackFragmentFlags.DefaultBaseIsMoof;
    }
}
