/*
 * Wraps raw codec configuration bytes as a decoder-specific info descriptor, serialized as the
 * base part followed by those bytes unchanged.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class Mp4VisualDecoderSpecificInfo : DecoderSpecificInfo
{
    public Mp4VisualDecoderSpecificInfo(DataSpan configurationData)
    {
        ConfigurationData = configurationData;
    }

    public override byte ContentSize => (byte)ConfigurationData.Length;

    public DataSpan ConfigurationData { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        // The base output is written first, so it precedes the configuration bytes.
        base.Serialize(target);
        ConfigurationData.WriteTo(new WriteByteArraySegment(target.Write));
    }
}
