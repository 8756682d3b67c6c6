/*
 * Pairs a parsed OBU header with the bytes that follow it, and turns the pair back into bytes.
 * Deserialize takes the first byte as the header and everything after it as payload. Serialize
 * writes the header byte, then a LEB128 size field when HasSizeField is set, then the payload.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

internal class ObuElement
{
    public ObuElement(
        ObuHeader obuHeader,
        DataSpan payload)
    {
        ObuHeader = obuHeader;
        Payload = payload;
    }

    // https://aomediacodec.github.io/av1-spec/#general-obu-semantics
    public ObuHeader ObuHeader { get; }
    public DataSpan Payload { get; }

    public static ObuElement Deserialize(DataSpan data)
    {
        var reader = new BitSequenceReader(data.ToByteArray());
        var obuHeader = Obu.ObuHeader.Deserialize(reader.ReadByte(8));
        var payload = data.Slice(1, data.Length - 1);

        return new ObuElement(
            obuHeader,
            payload);
    }

    public DataSpan Serialize()
    {
        var segments = new List<DataSpan> { ObuHeader.Serialize() };

        if (ObuHeader.HasSizeField)
        {
            segments.Add(SerializeLength());
        }

        segments.Add(Payload);

        return new DataSpan(segments);
    }

    public override string ToString()
    {
        return $"{nameof(ObuElement)} {ObuHeader.ObuType}";
    }

    private DataSpan SerializeLength()
    {
        // Eight bytes is more than a LEB128-encoded uint needs (at most five). The used length is
        // what the writer consumed: a 300-byte payload encodes in two bytes, a 100-byte payload in
        // one.
        var data = new byte[8];
        var writer = new ByteSequenceWriter(data);
        writer.WriteLeb128((uint)Payload.Length);
        // Remove byte padding from the leb128 length, trim padding at the end.
        var lengthBytes = 8 - writer.RemainingBytes;

        return new DataSpan(data, 0, lengthBytes);
    }
}
