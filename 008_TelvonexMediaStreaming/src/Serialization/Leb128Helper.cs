/*
 * Lazily encodes a uint as LEB128 bytes, low seven bits first, with bit 7 marking that more
 * follow. For example, 300 yields 0xAC 0x02, and 0 yields one zero byte.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Serialization
{
    internal static class Leb128Helper
    {
        public static IEnumerable<byte> GetLeb128Bytes(uint value)
        {
            do
            {
                byte thisByte = (byte)(value & ~128u);
                value >>= 7;
                if (value != 0)
                {
                    thisByte |= 128;
                }

                yield return thisByte;
            }
            while (value != 0);
        }
    }
}
