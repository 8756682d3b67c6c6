/*
 * Extracts an H.265 NAL unit's payload by skipping its two-byte header and removing
 * emulation-prevention bytes.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Codecs.H265
{
    internal static class NalUnitUtility
    {
        public static IReadOnlyList<byte> GetRawByteSequencePayloadData(DataSpan nalUnit)
        {
            var rmbp = new List<byte>();
            for (uint i = 2; i < nalUnit.Length; i++)
            {
                // The index check keeps the three-byte lookahead inside the unit. After copying
                // the two zeros, the jump of two plus the loop's increment skips the 03, so 00 00
                // 03 01 yields 00 00 01.
                if (i + 2 < nalUnit.Length && Next3BytesAreEqualToThree(i, nalUnit))
                {
                    rmbp.Add(nalUnit[i]);
                    rmbp.Add(nalUnit[i + 1]);
                    i = i + 2;
                }
                else
                {
                    rmbp.Add(nalUnit[i]);
                }
            }

            return rmbp.ToArray();
        }

        private static bool Next3BytesAreEqualToThree(uint i, DataSpan nalUnit)
        {
            return nalUnit[i] == 0 && nalUnit[i + 1] == 0 && nalUnit[i + 2] == 3;
        }
    }
}
