/*
 * Video media header box whose payload after the base fields is 8 zero bytes: a 2-byte graphics
 * mode and three 2-byte opcolor values. Deserialize consumes dataSize bytes and discards them, so
 * every parsed box equals a newly built one.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class VideoMediaHeaderBox :
    GenericMediaHeaderBox
{
    public VideoMediaHeaderBox() : base(0, 1)
    {
    }

    public override ulong Size =>
        base.Size +
        2 + // graphicsmode
        6; // opcolor

    public override BoxType Type => BoxType.VideoMediaHeaderType;

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        BigEndianSerializer.Serialize((ushort)0, target);
        for (var i = 0; i < 3; ++i)
        {
            BigEndianSerializer.Serialize((ushort)0, target);
        }
    }

    public static VideoMediaHeaderBox Deserialize(
        ulong dataSize,
        ProvideDataSpan dataProvider
    )
    {
        dataProvider(dataSize);
        return new VideoMediaHeaderBox();
    }
}
