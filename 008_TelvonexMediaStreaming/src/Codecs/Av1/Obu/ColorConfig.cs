/*
 * Reads the AV1 colour configuration from a bit reader in stream order, and the sequence header's
 * profile decides which fields are read and which are implied. Bit depth is worked out only as a
 * local value, used to pick the subsampling branch. Fields that are never read keep their
 * defaults: for example, ChromaSamplePosition stays 0 unless the stream is 4:2:0 and not
 * monochrome.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

/*
Code and comments in this file is highly inspired by: AOM Av1 bitstream and decoding process specification
*/
internal struct ColorConfig
{
    public int ChromaSamplePosition;
    public bool ChromaSubSamplingX;
    public bool ChromaSubSamplingY;
    public bool HighBitDepth;
    public bool TwelveBit;
    public bool MonoChrome;
    public ColorDescription ColorDescription;

    public static ColorConfig Deserialize(BitSequenceReader reader, SequenceHeader sequenceHeader)
    {
        var obj = new ColorConfig();
        obj.HighBitDepth = reader.ReadBit();

        // Stays 0 for profiles above 2, which then fall into the 4:2:2 branch below. Example:
        // profile 2 with both depth bits set gives 12, and profile 0 with the high bit depth bit
        // set gives 10.
        var BitDepth = 0;

        if (sequenceHeader.SeqProfile == 2 && obj.HighBitDepth)
        {
            obj.TwelveBit = reader.ReadBit();
            BitDepth = obj.TwelveBit ? 12 : 10;
        }
        else if (sequenceHeader.SeqProfile <= 2)
        {
            BitDepth = obj.HighBitDepth ? 10 : 8;
        }

        if (sequenceHeader.SeqProfile == 1)
        {
            obj.MonoChrome = false;
        }
        else
        {
            obj.MonoChrome = reader.ReadBit();
        }

        var colorPrimaries = ColorPrimaries.Unspecified;
        var transferCharacteristics = TransferCharacteristics.Unspecified;
        var matrixCoefficient = MatrixCoefficient.Unspecified;
        var colorRange = ColorRange.Limited;

        // When this bit is set, three 8-bit codes follow and are cast straight to their enums, so
        // a code with no named member passes through unchanged. Otherwise all three stay
        // Unspecified.
        if (reader.ReadBit())
        {
            colorPrimaries = (ColorPrimaries)reader.ReadByte(8);
            transferCharacteristics = (TransferCharacteristics)reader.ReadByte(8);
            matrixCoefficient = (MatrixCoefficient)reader.ReadByte(8);
        }

        if (obj.MonoChrome)
        {
            // A monochrome stream reads only the range bit and skips both the sample position and
            // the trailing bit.
            colorRange = (ColorRange)reader.ReadByte(1);
            obj.ChromaSubSamplingX = true;
            obj.ChromaSubSamplingY = true;
        }
        else if (colorPrimaries == ColorPrimaries.Bt709 &&
            transferCharacteristics == TransferCharacteristics.Srgb &&
            matrixCoefficient == MatrixCoefficient.Identity)
        {
            // sRGB with the identity matrix reads no range bit: the range is full and chroma is
            // not subsampled.
            colorRange = ColorRange.Full;
            obj.ChromaSubSamplingX = false;
            obj.ChromaSubSamplingY = false;
        }
        else
        {
            colorRange = (ColorRange)reader.ReadByte(1);

            if (sequenceHeader.SeqProfile == 0)
            {
                obj.ChromaSubSamplingX = true;
                obj.ChromaSubSamplingY = true;
            }
            else if (sequenceHeader.SeqProfile == 1)
            {
                obj.ChromaSubSamplingX = false;
                obj.ChromaSubSamplingY = false;
            }
            else
            {
                if (BitDepth == 12)
                {
                    // Only profile 2 at 12 bits carries explicit subsampling bits. Y is read only
                    // when X is set, so X false with Y true never occurs.
                    obj.ChromaSubSamplingX = reader.ReadBit();

                    if (obj.ChromaSubSamplingX)
                    {
                        obj.ChromaSubSamplingY = reader.ReadBit();
                    }
                    else
                    {
                        obj.ChromaSubSamplingY = false;
                    }
                }
                else
                {
                    obj.ChromaSubSamplingX = true;
                    obj.ChromaSubSamplingY = false;
                }
            }

            if (obj.ChromaSubSamplingX && obj.ChromaSubSamplingY)
            {
                obj.ChromaSamplePosition = reader.ReadByte(2);
            }
        }

        obj.ColorDescription =
            new ColorDescription(colorPrimaries, transferCharacteristics, matrixCoefficient, colorRange);
        // Consumes the trailing bit after the colour fields of non-monochrome streams so the reader
        // stays aligned for what follows.
        if (!obj.MonoChrome)
        {
            reader.ReadBit();
        }

        return obj;
    }
}
