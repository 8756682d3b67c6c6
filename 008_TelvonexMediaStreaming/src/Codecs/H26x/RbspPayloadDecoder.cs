using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Codecs.H26x
{
    // See Rec. ITU-T H.265 (04/2015) 7.3.1.1, rbsp_trailing_bits()
    internal static class RbspPayloadDecoder
    {
        /// <summary>
        /// Drops each emulation prevention byte. 00 00 03 is emitted as 00 00 and scanning resumes
        /// after the 03, so 00 00 03 01 becomes 00 00 01. Empty input gives empty output.
        /// </summary>
        public static DataSpan DecodeRbspPayload(DataSpan rbspSequence)
        {
            // Bitstream functions (descriptor: byte_aligned()/more_rbsp_data()) do not account for removed
            // emulation prevention bytes. The decoder must therefore first produce a decoded byte sequence
            // (stripping emulation prevention bytes as specified in clause 7.4.2).
            // See Rec. ITU-T H.265 (04/2015) 7.4.2
            List<byte> outputBytes = new List<byte>();

            uint i = 0;
            while (i < rbspSequence.Length)
            {
                // The length test keeps the three-byte lookahead in range. A 00 00 03 that ends
                // the input is still stripped.
                if (i + 3 <= rbspSequence.Length && Next3BytesAreEqualToThree(i, rbspSequence))
                {
                    outputBytes.Add(rbspSequence[i]);
                    outputBytes.Add(rbspSequence[i + 1]);

                    i += 3;
                }
                else
                {
                    outputBytes.Add(rbspSequence[i]);

                    i++;
                }
            }

            return outputBytes.ToArray();
        }

        // See Rec. ITU-T H.265 (04/2015) 7.4.2.3.1
        private static bool Next3BytesAreEqualToThree(uint i, DataSpan nalUnit)
        {
            return nalUnit[i] == 0 && nalUnit[i + 1] == 0 && nalUnit[i + 2] == 3;
        }
    }
}
