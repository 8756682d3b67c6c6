/*
 * Helpers over AV1 OBU data. One splits a span into header-plus-payload elements; the rest forward
 * to the Deserialize and Serialize methods of SequenceHeader, FrameHeader, Frame and ObuElement.
 * Frame headers and frames can only be read once the sequence header of the same stream has been
 * parsed, because both take it as input.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

internal static class ObuUtility
{
    public static IReadOnlyList<ObuElement> GetObuElements(this DataSpan data)
    {
        var result = new List<ObuElement>();
        var dataSpanReader = new ByteSequenceReader(data.ToByteArray());

        while (dataSpanReader.RemainingBytes > 0)
        {
            // Each element is taken as one header byte followed by a LEB128 payload length.
            var header = ObuHeader.Deserialize(dataSpanReader.Read());
            var payloadLength = dataSpanReader.ReadLeb128();

            // The payload is sliced from the original span rather than copied out of the byte
            // array. Stepping past it afterwards makes the next pass start on the following header
            // byte.
            var payload = data.Slice(dataSpanReader.Position, payloadLength);
            dataSpanReader.Step(payloadLength);

            result.Add(new ObuElement(header, payload));
        }

        return result;
    }

    public static SequenceHeader DeserializeSequenceHeader(BitSequenceReader reader) =>
        SequenceHeader.Deserialize(reader);

    public static FrameHeader DeserializeFrameHeader(BitSequenceReader reader, SequenceHeader sequenceHeader) =>
        FrameHeader.Deserialize(reader, sequenceHeader);

    public static Frame DeserializeFrame(BitSequenceReader reader, SequenceHeader sequenceHeader) =>
        Frame.Deserialize(reader, sequenceHeader);

    public static Av1ConfigurationData SerializeAv1ConfigurationData(SequenceHeader sequenceHeader) =>
        sequenceHeader.SerializeCodecPrivate();

    public static DataSpan SerializeObuElement(this ObuElement obuElement) => obuElement.Serialize();
}
