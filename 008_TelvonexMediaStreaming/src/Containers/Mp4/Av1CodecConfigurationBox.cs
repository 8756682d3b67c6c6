/*
 * Wraps an AV1 codec configuration record as an MP4 box. The reported size is the base box size
 * plus the record's size, and Serialize writes the base box part before the record, so the written
 * bytes match that size.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs.Av1;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4;

internal class Av1CodecConfigurationBox : BaseBox
{
    public Av1CodecConfigurationBox(Av1CodecConfigurationRecord av1CodecConfigurationRecord)
    {
        Parameter.RequiresNotNull(av1CodecConfigurationRecord);
        Av1DecoderConfigurationRecord = av1CodecConfigurationRecord;
    }

    public override ulong Size => base.Size + Av1DecoderConfigurationRecord.Size;

    public override BoxType Type => BoxType.Av1DecoderConfigurationType;

    public Av1CodecConfigurationRecord Av1DecoderConfigurationRecord { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        Av1DecoderConfigurationRecord.Serialize(target);
    }

    /// <summary>
    /// Takes only the box content, because the caller has already read the box header.
    /// </summary>
    public static Av1CodecConfigurationBox Deserialize(ByteArraySpan source) =>
        new(Av1CodecConfigurationRecord.Deserialize(source));
}
