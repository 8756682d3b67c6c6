namespace Telvonex.MediaStreaming;

public enum NalUnitPrefixFormat
{
    /// <summary>
    /// Length fields of one, two or four bytes, or start codes of three or four bytes.
    /// </summary>
    None = 0,
    OneByteLengthField = 1,
    TwoByteLengthField = 2,
    FourByteLengthField = 3,
    ThreeByteStartCode = 4,
    FourByteStartCode = 5
}
