/*
 * Reads and writes a media header box holding creation and modification times, a timescale and a
 * duration. Version 1 stores the two times and the duration as 64-bit values, while version 0
 * stores them as 32-bit values; the timescale is 32-bit in both. Serialize and Size pick the
 * widths from the stored version, and two trailing 16-bit fields are written as zero. Deserialize
 * accepts only flags 0 and versions 0 or 1. The constructor rejects a zero timescale, which other
 * code divides by when converting ticks to seconds.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class MediaHeaderBox : FullBox
{
    /// <summary>
    /// Boxes built here use version 0, so all three 64-bit values must fit in 32 bits or Serialize
    /// throws.
    /// </summary>
    public MediaHeaderBox(ulong creationTime, ulong modificationTime, uint timescale, ulong duration)
        : this(new FullBoxFields(0, 0), creationTime, modificationTime, timescale, duration)
    {
    }

    private MediaHeaderBox(FullBoxFields fields, ulong creationTime, ulong modificationTime, uint timescale, ulong duration)
        : base(fields.Version, fields.Flags)
    {
        Parameter.Requires(timescale != 0);

        CreationTime = creationTime;
        ModificationTime = modificationTime;
        Timescale = timescale;
        Duration = duration;
    }

    /// <summary>
    /// Version 0 adds 4 + 4 + 4 + 4 + 2 + 2 = 20 bytes to the full-box header, and version 1 adds 8
    /// + 8 + 4 + 8 + 2 + 2 = 32.
    /// </summary>
    public override ulong Size => (ulong)((long)base.Size
                                          + (Version == 1 ? sizeof(ulong) : sizeof(uint)) // creation time
                                          + (Version == 1 ? sizeof(ulong) : sizeof(uint)) // modification time
                                          + sizeof(uint) // timescale
                                          + (Version == 1 ? sizeof(ulong) : sizeof(uint)) // duration
                                          + sizeof(ushort)
                                          + sizeof(ushort));

    public override BoxType Type => BoxType.MediaHeaderType;
    public ulong CreationTime { get; }
    public ulong ModificationTime { get; }
    public uint Timescale { get; }
    public ulong Duration { get; }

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
            // checked makes an out-of-range value throw an OverflowException instead of silently
            // truncating it to its low 32 bits.
            BigEndianSerializer.Serialize(checked((uint)CreationTime), target);
            BigEndianSerializer.Serialize(checked((uint)ModificationTime), target);
        }
        BigEndianSerializer.Serialize(Timescale, target);
        if (Version == 1)
            BigEndianSerializer.Serialize(Duration, target);
        else
            BigEndianSerializer.Serialize(checked((uint)Duration), target);
        // Deserialize never reads these two fields, so they are not kept and come back as zero.
        BigEndianSerializer.Serialize((ushort)0, target);
        BigEndianSerializer.Serialize((ushort)0, target);
    }

    public static MediaHeaderBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
    {
        var dataSpan = dataProvider(contentDataSize);
        var byteSequenceReader = new ByteSequenceReader(dataSpan.ToByteArraySpan());
        var fields = ReadVersionAndFlags(byteSequenceReader);
        fields.ThrowIfInvalidBoxFlags(0);

        ulong creationTime;
        ulong modificationTime;
        uint timescale;
        ulong duration;
        if (fields.Version == 0)
        {
            // The 32-bit values widen into the 64-bit properties, so callers see one type for both
            // versions.
            creationTime = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
            modificationTime = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
            timescale = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
            duration = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
        }
        else if (fields.Version == 1)
        {
            creationTime = BigEndianDeserializer.DeserializeUInt64(byteSequenceReader);
            modificationTime = BigEndianDeserializer.DeserializeUInt64(byteSequenceReader);
            timescale = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
            duration = BigEndianDeserializer.DeserializeUInt64(byteSequenceReader);
        }
        else
        {
            throw new GeneralMediaException($"Unsupported mdhd box version: {fields.Version}");
        }
        
        return new MediaHeaderBox(fields, creationTime, modificationTime, timescale, duration);
    }
}
