/*
 * Validates and decodes the NAL unit length prefix size of a decoder configuration record; only
 * one-, two- and four-byte length fields are accepted.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Codecs
{
    internal static class DecoderConfigurationRecordUtilities
    {
        public static bool IsValidNalUnitPrefixFormat(NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            return nalUnitPrefixFormat == NalUnitPrefixFormat.OneByteLengthField || 
                   nalUnitPrefixFormat == NalUnitPrefixFormat.TwoByteLengthField ||
                   nalUnitPrefixFormat == NalUnitPrefixFormat.FourByteLengthField;
        }
        
        public static NalUnitPrefixFormat ToNalUnitPrefixFormat(this byte lengthSizeMinusOne)
        {
            // The byte is matched as is: 0 gives one byte, 1 gives two, 3 gives four, and 2 or any
            // value above 3 throws.
            return lengthSizeMinusOne switch
            {
                0 => NalUnitPrefixFormat.OneByteLengthField,
                1 => NalUnitPrefixFormat.TwoByteLengthField,
                3 => NalUnitPrefixFormat.FourByteLengthField,
                _ => throw new GeneralMediaException($"Invalid lengthSizeMinusOne: {lengthSizeMinusOne}")
            };
        }
    }
}
