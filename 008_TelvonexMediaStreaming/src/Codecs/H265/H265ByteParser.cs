using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Codecs.H265
{
    internal static class H265ByteParser
    {
        // Rec. ITU-T H.265 (04/2015) 7.3.2.11:
        // "After the last significant bit in the payload, a bit equal to 1 is present as a stop bit that indicates the end of the payload.
        // After the stop bit, zero or more bits equal to 0 are present to fill the remaining bits of the partially filled byte."
        public static uint GetTrailingBitsStartPosition(IReadOnlyList<byte> rbspData)
        {
            // Returns the zero-based bit index of the rbsp_stop_one_bit, counted from the most
            // significant bit of the first byte. Last throws on an empty list. For example, 3
            // bytes ending in 0x40 clear on the second shift, giving 2 * 8 - 1 + 2 = 17.
            byte lastByte = rbspData.Last();

            // The last byte holds the trailing 1-bit, followed by 0s
            for (uint exp = 1; exp < 9 /*byte size*/; exp++)
                if ((lastByte <<= 1) == 0)
                    // When lastByte equals zero, the start position of the trailing bits have been found (positioned on the 1-bit)
                    return ((uint)((rbspData.Count - 1) * 8 - 1) + exp /*bit position exponential growth*/);

            // The RBSP trailing bit sequence does not include only 0s bytes
            throw new GeneralMediaException("Invalid RBSP trailing bit sequence (last byte equal to zero)");
        }
    }
}
