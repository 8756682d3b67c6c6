/*
 * Builds a frame that holds only its frame header, parsed through FrameHeader.Deserialize. A null
 * sequence header throws MissingDataMediaException before any bits are read.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

internal struct Frame
{
    public FrameHeader FrameHeader;

    public static Frame Deserialize(BitSequenceReader reader, SequenceHeader sequenceHeader)
    {
        if (sequenceHeader == null)
        {
            throw new MissingDataMediaException("A sequence header is required to deserialize a frame");
        }

        var obj = new Frame();
        obj.FrameHeader = FrameHeader.Deserialize(reader, sequenceHeader);
        return obj;
    }
}
