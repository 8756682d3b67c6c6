namespace Telvonex.MediaStreaming.Codecs.H265.Private
{
    using System.Collections.Generic;
    using System.Linq;

    using Telvonex.Core.Contracts;

    internal static class H265ByteParser
    {
        /// <summary>
        /// Identify where the RBSP trailing bit sequence start. This sequence is a separator for AORP, SEI and e.g. parameter sets.
        /// </summary>
        public static uint GetTrailingBitsStartPosition(IReadOnlyList<byte> rbspData)
        {
            // Throws when the list is empty because Last has no element to return.
            byte lastByte = rbspData.Last();

            // After i shifts the byte is zero only when the lowest set bit was at position 8 - i,
            // which is the rbsp_stop_one_bit.
            for (uint i = 1; i < 9; i++)
            {
                lastByte = (byte)(lastByte << 1);

                if (lastByte == 0)
                {
                    // We found a match and returns its position in the data.
                    return (uint)((rbspData.Count - 1) * 8 - 1) + i;
                }
            }

            // Reached only when the last byte is zero, since eight shifts of any non-zero byte
            // reach zero.
            throw new MediaException("Invalid RBSP trailing bit sequence (last byte equal to zero)");
        }
    }
}
