/*
 * Wraps an AVC decoder configuration record as an MP4 box. Size adds the record's size to the base
 * box size, and Serialize writes the base box part and then the record in the same order.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4;

internal class AvcConfigurationBox : BaseBox
{
    public AvcConfigurationBox(AvcDecoderConfigurationRecord avcDecoderConfigurationRecord)
    {
        Parameter.RequiresNotNull(avcDecoderConfigurationRecord);
        AvcDecoderConfigurationRecord = avcDecoderConfigurationRecord;
    }

    public override ulong Size => base.Size + AvcDecoderConfigurationRecord.Size;

    public override BoxType Type => BoxType.AvcDecoderConfigurationType;

    public AvcDecoderConfigurationRecord AvcDecoderConfigurationRecord { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        AvcDecoderConfigurationRecord.Serialize(target);
    }

    /// <summary>
    /// The source holds only the box content, because the sample entry parser has already consumed
    /// the header.
    /// </summary>
    public static AvcConfigurationBox Deserialize(ByteArraySpan source) =>
        new(AvcDecoderConfigurationRecord.Deserialize(source));
}
