/*
 * Turns an H.265 NAL unit into its raw payload bytes: GetRawByteSequencePayloadData skips the
 * first two bytes, the NAL unit header, and removes each 0x03 byte that follows two zero bytes.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Codecs.H265.Private
{
    internal static class NalUnitUtility
    {
        public static IReadOnlyList<byte> GetRawByteSequencePayloadData(DataSpan nalUnit)
        {
            List<byte> rawByteSequencePayloadData = new List<byte>();
            for (uint i = 2; i < nalUnit.Length; i++)
            {
                if (i + 2 < nalUnit.Length && Next3BytesAreEqualToThree(i, nalUnit))
                {
                    rawByteSequencePayloadData.Add(nalUnit[i]);
                    rawByteSequencePayloadData.Add(nalUnit[i+1]);
                    // Skipping two here plus the loop's own increment drops the 0x03, so 00 00 03
                    // 01 becomes 00 00 01.
                    i += 2;
                }
                else
                {
                    rawByteSequencePayloadData.Add(nalUnit[i]);
                }
            }
            return rawByteSequencePayloadData.ToArray();
        }

        private static bool Next3BytesAreEqualToThree(uint i, DataSpan nalUnit)
        {
            return nalUnit[i] == 0x00 && nalUnit[i+1] == 0x00 && nalUnit[i+2] == 0x03;
        }
    }
}
