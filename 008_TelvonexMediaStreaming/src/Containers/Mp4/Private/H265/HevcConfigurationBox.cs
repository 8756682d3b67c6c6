/*
 * Wraps an HEVC decoder configuration record as a box. The size and the write order are the base
 * box header followed by the record's own bytes. Parsing hands the whole source span to the
 * record's parser.
 */
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private.H265;

internal class HevcConfigurationBox :
    BaseBox
{
    public HevcConfigurationBox(HevcDecoderConfigurationRecord hevcDecoderConfigurationRecord)
    {
        HevcDecoderConfigurationRecord = hevcDecoderConfigurationRecord;
    }

    /// <summary>
    /// The size adds the record's byte count to the header size, so it must match what the record's
    /// Serialize writes.
    /// </summary>
    public override ulong Size => base.Size + HevcDecoderConfigurationRecord.Size;
    public override BoxType Type => BoxType.HevcDecoderConfigurationType;
    public HevcDecoderConfigurationRecord HevcDecoderConfigurationRecord { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        HevcDecoderConfigurationRecord.Serialize(target);
    }

    public static HevcConfigurationBox Deserialize(ByteArraySpan source)
    {
        return new HevcConfigurationBox(HevcDecoderConfigurationRecord.Deserialize(source));
    }
}
