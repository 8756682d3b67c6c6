/*
 * Parses a frame header by passing the reader and sequence header to
 * UncompressedHeader.Deserialize and storing the result. A null sequence header throws
 * MissingDataMediaException first, so no bits are consumed in that case.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

internal struct FrameHeader
{
    public UncompressedHeader UncompressedHeader;

    public static FrameHeader Deserialize(BitSequenceReader reader, SequenceHeader sequenceHeader)
    {
        if (sequenceHeader == null)
        {
            throw new MissingDataMediaException("A sequence header is required to deserialize a frame header");
        }

        var obj = new FrameHeader();
        obj.UncompressedHeader = UncompressedHeader.Deserialize(reader, sequenceHeader);

        return obj;
    }
}
