/*
 * Implements IObuElementService by forwarding each call unchanged to the matching static
 * ObuUtility method. Code that takes the interface therefore gets exactly the utility's parsing
 * and serialization behaviour, including any exceptions it throws.
 */
using Telvonex.MediaStreaming.Serialization;
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

internal class ObuElementService : IObuElementService
{
    public IReadOnlyList<ObuElement> GetObuElements(DataSpan data)
    {
        return ObuUtility.GetObuElements(data);
    }

    /// <summary>
    /// The sequence header returned here is the input that the frame, frame header and
    /// configuration methods below take.
    /// </summary>
    public SequenceHeader DeserializeSequenceHeader(BitSequenceReader reader)
    {
        return ObuUtility.DeserializeSequenceHeader(reader);
    }

    public FrameHeader DeserializeFrameHeader(BitSequenceReader reader, SequenceHeader sequenceHeader)
    {
        return ObuUtility.DeserializeFrameHeader(reader, sequenceHeader);
    }

    public Frame DeserializeFrame(BitSequenceReader reader, SequenceHeader sequenceHeader)
    {
        return ObuUtility.DeserializeFrame(reader, sequenceHeader);
    }

    public Av1ConfigurationData SerializeAv1ConfigurationData(SequenceHeader sequenceHeader)
    {
        return ObuUtility.SerializeAv1ConfigurationData(sequenceHeader);
    }

    public DataSpan SerializeObuElement(ObuElement obuElement)
    {
        return ObuUtility.SerializeObuElement(obuElement);
    }
}
