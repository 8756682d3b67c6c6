/*
 * Checks and converts the NAL unit length-prefix size stored in a decoder configuration record,
 * and accepts only 1-, 2- and 4-byte length fields.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Provides different utility functions for <see cref="DecoderConfigurationRecord"/>
    /// </summary>
    internal static class DecoderConfigurationRecordUtilities
    {
        public static bool IsValidNalUnitPrefixFormat(NalUnitPrefixFormat nalUnitPrefixFormat)
        {
            return nalUnitPrefixFormat == NalUnitPrefixFormat.OneByteLengthField
                   || nalUnitPrefixFormat == NalUnitPrefixFormat.TwoByteLengthField
                   || nalUnitPrefixFormat == NalUnitPrefixFormat.FourByteLengthField;
        }

        public static NalUnitPrefixFormat ToNalUnitPrefixFormat(byte lengthSizeMinusOne)
        {
            // The stored value is the prefix length minus one, so 0, 1 and 3 give 1, 2 and 4
            // bytes. The value 2, which would mean a 3-byte prefix, and anything above 3 throw a
            // MediaException.
            switch (lengthSizeMinusOne)
            {
                case 0:
                    return NalUnitPrefixFormat.OneByteLengthField;
                case 1:
                    return NalUnitPrefixFormat.TwoByteLengthField;
                case 3:
                    return NalUnitPrefixFormat.FourByteLengthField;
                default:
                    throw new MediaException("Invalid lengthSizeMinusOne: {0}", lengthSizeMinusOne);
            }
        }
    }
}
