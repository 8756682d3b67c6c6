namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

/// <summary>
/// Section "5.9.2. Uncompressed header syntax"
/// </summary>
internal struct UncompressedHeader
{
    public Av1FrameType Av1FrameType;

    /// <summary>
    /// Reads only the frame type. With a reduced still picture header no bit is consumed and the
    /// frame is a key frame.
    /// </summary>
    public static UncompressedHeader Deserialize(
        BitSequenceReader reader, 
        SequenceHeader sequenceHeader) 
    {
        var header = new UncompressedHeader();
        if (sequenceHeader.ReducedStillPictureHeader)
        {
            header.Av1FrameType = Av1FrameType.KeyFrame;
        }
        else if (reader.ReadBit() is true)
        {
            header.Av1FrameType = Av1FrameType.InterFrame;
        }
        else
        {
            header.Av1FrameType = (Av1FrameType)reader.ReadByte(2);
        }

        return header;
    }
}
