/*
 * Wraps a raw data span as a Matroska tag value and serializes it as one EBML element with the
 * binary element ID.
 */
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska;

public class BinaryTagValue : IMatroskaTagValue
{
    public BinaryTagValue(DataSpan value)
    {
        Value = value;
    }

    public DataSpan Value { get; }

    public DataSpan Serialize() =>
        EbmlElementSerializer.SerializeElement(EbmlElementId.Binary, Value);
}
