/*
 * How NAL units are delimited: a length field of 1, 2 or 4 bytes before each unit, or an Annex B
 * start code of 3 or 4 bytes.
 */
namespace Telvonex.MediaStreaming;

public enum NalUnitPrefixFormat
{
    None = 0,
    OneByteLengthField = 1,
    TwoByteLengthField = 2,
    FourByteLengthField = 3,
    ThreeByteStartCode = 4,
    FourByteStartCode = 5,

    // Names other callers use for the same formats.
    OneBytePrefix = OneByteLengthField,
    TwoBytePrefix = TwoByteLengthField,
    /// <summary>
    /// LengthPrefix means the four-byte length field only, not the one- or two-byte forms.
    /// </summary>
    LengthPrefix = FourByteLengthField,
    ThreeBytePrefix = ThreeByteStartCode,
    FourBytePrefix = FourByteStartCode,
    Length_1_Byte = OneByteLengthField,
    Length_2_Byte = TwoByteLengthField,
    Length_4_Byte = FourByteLengthField,
    Annex_B_3_Byte = ThreeByteStartCode,
    Annex_B_4_Byte = FourByteStartCode
}
