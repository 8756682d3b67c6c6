/*
 * Models a track header box, whose time fields are 32-bit in version 0 and 64-bit in version 1.
 * These are followed by fixed-size reserved fields, a volume, a nine-entry transformation matrix,
 * and the width and height. Values are kept as ulong whatever the version, and the version picks
 * the width used by Size, Serialize and Deserialize. The public constructor always produces
 * version 0, while Deserialize keeps whichever version, 0 or 1, it read. The reserved, layer and
 * alternate group fields are written as zero and skipped when read.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class TrackHeaderBox :
    FullBox
{
    /// <summary>
    /// Number of matrix entries; each entry is a signed 32-bit value, 36 bytes in all.
    /// </summary>
    private const int MatrixLength = 9;

    /// <summary>
    /// Default matrix used when none, or an equal one, is supplied; every such box refers to this
    /// one array.
    /// </summary>
    private static readonly int[] UnityMatrix =
    {
        0x00010000, 0, 0,
        0, 0x00010000, 0,
        0, 0, 0x40000000
    };

    /// <summary>
    /// Always builds version 0 with the caller's flags, so every time value must fit in 32 bits by
    /// the time Serialize runs.
    /// </summary>
    public TrackHeaderBox(
        uint flags,
        ulong creationTime,
        ulong modificationTime,
        uint trackId,
        ulong duration,
        ushort volume,
        int[]? transformationMatrix,
        uint width,
        uint height
    ) :
        this(
            new FullBoxFields(0, flags),
            creationTime,
            modificationTime,
            trackId,
            duration,
            volume,
            transformationMatrix,
            width,
            height
        )
    {
    }

    private TrackHeaderBox(
        FullBoxFields fields,
        ulong creationTime,
        ulong modificationTime,
        uint trackId,
        ulong duration,
        ushort volume,
        int[]? transformationMatrix,
        uint width,
        uint height
    ) : base(fields.Version, fields.Flags)
    {
        // A null matrix, or one equal to the default, falls back to the shared array; any other
        // matrix must have exactly nine entries.
        if (transformationMatrix != null && !transformationMatrix.SequenceEqual(UnityMatrix))
        {
            Parameter.Requires(transformationMatrix.Length == MatrixLength);
            TransformationMatrix = transformationMatrix;
        }
        else
        {
            TransformationMatrix = UnityMatrix;
        }

        CreationTime = creationTime;
        ModificationTime = modificationTime;
        TrackId = trackId;
        Duration = duration;
        Volume = volume;
        Width = width;
        Height = height;
    }

    /// <summary>
    /// Version 0 totals base.Size + 80 bytes and version 1 totals base.Size + 92, the difference
    /// being 4 extra bytes in each of the three time fields.
    /// </summary>
    public override ulong Size =>
        base.Size +
        (Version == 1 ? 8u : 4u) +
        (Version == 1 ? 8u : 4u) +
        4 + // track_ID
        4 + // reserved
        (Version == 1 ? 8u : 4u) +
        8 + // reserved
        2 + // layer
        2 + // alternate_group
        2 + // volume
        2 + // reserved
        36 + // matrix: a, b, c, d, tx, ty, u, v, w
        4 + // width
        4; // height

    public override BoxType Type => BoxType.TrackHeaderType;

    public ulong CreationTime { get; }

    public ulong ModificationTime { get; }

    public uint TrackId { get; }

    public ulong Duration { get; }

    public ushort Volume { get; }

    public int[] TransformationMatrix { get; }

    public uint Width { get; }

    public uint Height { get; }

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
            // The checked casts throw OverflowException when a value exceeds uint.MaxValue, for
            // example a creation time of 5,000,000,000 in a version 0 box, rather than writing
            // truncated bits.
            BigEndianSerializer.Serialize(checked((uint)CreationTime), target);
            BigEndianSerializer.Serialize(checked((uint)ModificationTime), target);
        }

        BigEndianSerializer.Serialize(TrackId, target);
        BigEndianSerializer.Serialize(0u, target); // reserved

        if (Version == 1)
        {
            BigEndianSerializer.Serialize(Duration, target);
        }
        else
        {
            BigEndianSerializer.Serialize(checked((uint)Duration), target);
        }

        // These two 32-bit zeros are the 8 reserved bytes counted in Size.
        BigEndianSerializer.Serialize(0u, target); // reserved
        BigEndianSerializer.Serialize(0u, target); // reserved

        BigEndianSerializer.Serialize((ushort)0, target); // layer
        BigEndianSerializer.Serialize((ushort)0, target); // alternate_group
        BigEndianSerializer.Serialize(Volume, target);
        BigEndianSerializer.Serialize((ushort)0, target); // reserved

        // Writes every entry of TransformationMatrix, which holds nine under the constructor's
        // rule.
        foreach (var matrixValue in TransformationMatrix)
        {
            BigEndianSerializer.Serialize(matrixValue, target);
        }

        BigEndianSerializer.Serialize(Width, target);
        BigEndianSerializer.Serialize(Height, target);
    }

    /// <summary>
    /// Requests contentDataSize bytes from dataProvider and parses the box from the returned span.
    /// </summary>
    public static TrackHeaderBox Deserialize(
        ulong contentDataSize,
        ProvideDataSpan dataProvider
    )
    {
        var content = dataProvider(contentDataSize);
        var byteSequence = new ByteSequenceReader(content.ToByteArraySpan());
        var versionAndFlags = ReadVersionAndFlags(byteSequence);

        ulong creationTime;
        ulong modificationTime;
        uint trackId;
        ulong duration;

        // Only versions 0 and 1 are accepted; the 32-bit reads of version 0 widen into the same
        // ulong fields.
        if (versionAndFlags.Version == 0)
        {
            creationTime = BigEndianDeserializer.DeserializeUInt32(byteSequence);
            modificationTime = BigEndianDeserializer.DeserializeUInt32(byteSequence);
            trackId = BigEndianDeserializer.DeserializeUInt32(byteSequence);
            byteSequence.Read(4); // reserved
            duration = BigEndianDeserializer.DeserializeUInt32(byteSequence);
        }
        else if (versionAndFlags.Version == 1)
        {
            creationTime = BigEndianDeserializer.DeserializeUInt64(byteSequence);
            modificationTime = BigEndianDeserializer.DeserializeUInt64(byteSequence);
            trackId = BigEndianDeserializer.DeserializeUInt32(byteSequence);
            byteSequence.Read(4); // reserved
            duration = BigEndianDeserializer.DeserializeUInt64(byteSequence);
        }
        else
        {
            throw new GeneralMediaException($"Unsupported tkhd box version: {versionAndFlags.Version}");
        }

        // These 12 bytes are the 8 reserved bytes plus layer and alternate group, which are not
        // kept.
        const uint reservedBytesAfterDuration = 12;
        byteSequence.Read(reservedBytesAfterDuration);
        var volume = BigEndianDeserializer.DeserializeUInt16(byteSequence);
        byteSequence.Read(2); // reserved
        var transformationMatrixValues = new List<int>();
        for (var i = 0; i < MatrixLength; ++i)
        {
            transformationMatrixValues.Add(BigEndianDeserializer.DeserializeInt32(byteSequence));
        }

        var width = BigEndianDeserializer.DeserializeUInt32(byteSequence);
        var height = BigEndianDeserializer.DeserializeUInt32(byteSequence);
        // versionAndFlags is passed as the fields, so the parsed version, unlike the public
        // constructor's fixed 0, is kept for Size and Serialize.
        return new TrackHeaderBox(
            versionAndFlags,
            creationTime,
            modificationTime,
            trackId,
            duration,
            volume,
            transformationMatrixValues.ToArray(),
            width,
            height
        );
    }
}
