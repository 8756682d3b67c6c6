/*
 * Declares AV1 OBU operations: splitting data into header-and-payload elements, reading sequence
 * headers, frame headers and frames bit by bit, and writing configuration data and elements back.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

internal interface IObuElementService
{
    IReadOnlyList<ObuElement> GetObuElements(DataSpan data);
    
    SequenceHeader DeserializeSequenceHeader(BitSequenceReader reader);

    FrameHeader DeserializeFrameHeader(BitSequenceReader reader, SequenceHeader sequenceHeader);

    Frame DeserializeFrame(BitSequenceReader reader, SequenceHeader sequenceHeader);

    Av1ConfigurationData SerializeAv1ConfigurationData(SequenceHeader sequenceHeader);

    DataSpan SerializeObuElement(ObuElement obuElement);
}
