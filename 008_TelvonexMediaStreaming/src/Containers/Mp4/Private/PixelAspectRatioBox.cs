/*
 * Holds a pixel aspect ratio child box as a horizontal and vertical spacing pair. It is parsed
 * from two consecutive big-endian 32-bit unsigned values and can be turned into an AspectRatio.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class PixelAspectRatioBox : BaseBox
{
    public PixelAspectRatioBox(uint hSpacing, uint vSpacing)
    {
        HSpacing = hSpacing;
        VSpacing = vSpacing;
    }

    public override BoxType Type { get; } = BoxType.PixelAspectRatioType;

    public uint HSpacing { get; }

    public uint VSpacing { get; }

    public AspectRatio ToAspectRatio() => new(HSpacing, VSpacing);

    public static PixelAspectRatioBox Deserialize(ByteArraySpan source)
    {
        var reader = new ByteSequenceReader(source);
        // Horizontal spacing comes first in the content.
        var hSpacing = BigEndianDeserializer.DeserializeUInt32(reader);
        var vSpacing = BigEndianDeserializer.DeserializeUInt32(reader);
        return new PixelAspectRatioBox(hSpacing, vSpacing);
    }
}
