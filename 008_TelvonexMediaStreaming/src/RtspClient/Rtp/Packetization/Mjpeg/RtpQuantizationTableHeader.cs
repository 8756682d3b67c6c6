/*
 * Produces the quantization tables for an RFC 2435 JPEG frame from its Q value. Create is the
 * entry point: a Q of 127 or below makes it scale two built-in base tables, luma then chroma,
 * while a higher Q makes it copy 64-byte tables out of the in-band Quantization Table header at
 * the given index. GetTotalLength then tells the caller how many packet bytes that header took up,
 * which is zero when the tables were computed because none were read from the packet.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization.Mjpeg
{
    /// <summary>
    /// This class represents a RTP Quantization table header according to RFC 2435 (http://tools.ietf.org/html/rfc2435).
    /// </summary>
    internal class RtpQuantizationTableHeader
    {
        /// <summary>
        /// Base luma table; only CalculateQuantizationTables reads it, and its loop reads positions
        /// 0 to 63.
        /// </summary>
        private static readonly int[] JpegLumaQuantizer = {
            16, 11, 12, 14, 12, 10, 16, 14, 13, 14, 18, 17, 16, 19, 24, 40,
            26, 24, 22, 22, 24, 49, 35, 37, 29, 40, 58, 51, 61, 60, 57, 51,
            56, 55, 64, 72, 92, 78, 64, 68, 87, 69, 55, 56, 80, 109, 81, 87,
            95, 98, 103, 104, 103, 62, 77, 113, 121, 112, 100, 120, 92, 101,
            103, 99
        };

        private static readonly int[] JpegChromaQuantizer = {
            17, 18, 18, 24, 21, 24, 47, 26, 26, 47, 99, 66,
            56, 66, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99
        };

        /// <summary>
        /// Every table, computed or parsed, holds exactly 64 bytes, and both GetTotalLength and the
        /// parser's bounds check count in whole tables of this size.
        /// </summary>
        private const uint TableSize = 64;
        /// <summary>
        /// The fixed part of the in-band header: one byte that is not read, a precision byte and a
        /// two-byte big-endian table length.
        /// </summary>
        private const uint FixedHeaderLength = 4;

        // See RFC 2435 for definition of calculation base quantization tables. Larger quantization values must be defined in the quantization tables.
        private const int LargestQuantizationForCalculatingTables = 127; 

        private RtpQuantizationTableHeader(byte quantization, List<byte[]> tables)
        {
            Quantization = quantization;
            Tables = tables;
        }

        /// <summary>
        /// GetTotalLength uses this same Q to work out again whether the tables were computed.
        /// </summary>
        internal byte Quantization { get; }

        /// <summary>
        /// Holds either the two computed tables or one entry for each 64-byte chunk of the in-band
        /// data.
        /// </summary>
        internal List<byte[]> Tables { get; }

        /// <summary>
        /// Returns 4 plus 64 per stored table, so two parsed tables give 4 + 2 × 64 = 132.
        /// </summary>
        internal uint GetTotalLength()
        {
            if (QuantizationTablesDefinedByCalculation(Quantization))
            {
                return 0;
            }

            return (uint)(FixedHeaderLength + (TableSize * Tables.Count));
        }

        /// <summary>
        /// The branch depends on Q alone, and rtpData must be non-null even when the tables are
        /// computed and it is never read.
        /// </summary>
        internal static RtpQuantizationTableHeader Create(byte quantization, byte[] rtpData, uint quantizationHeaderStartIndex)
        {
            Parameter.RequiresNotNull(rtpData);

            List<byte[]> quantizationTables;
            if (QuantizationTablesDefinedByCalculation(quantization))
            {
                quantizationTables = CalculateQuantizationTables(quantization);
            }
            else
            {
                quantizationTables = ParseQuantizationHeaders(rtpData, quantizationHeaderStartIndex);
            }

            return new RtpQuantizationTableHeader(quantization, quantizationTables);
        }

        private static bool QuantizationTablesDefinedByCalculation(byte quantization)
        {
            // A Q from 0 to 127 means computed tables, and a Q from 128 to 255 means the packet
            // carries them.
            return quantization <= LargestQuantizationForCalculatingTables;
        }

        private static List<byte[]> CalculateQuantizationTables(byte quantization)
        {
            var quantizationScaleFactor = GetQuantizationScaleFactor(quantization);

            var lumaQuantizerTable = new byte[TableSize];
            var chromaQuantizerTable = new byte[TableSize];

            for (var i = 0; i < TableSize; i++)
            {
                // Scales each entry and rounds to the nearest whole number: a factor of 100 keeps
                // a base entry of 16 at (1600 + 50) / 100 = 16, and a factor of 200 makes it (3200
                // + 50) / 100 = 32.
                var lumaQuantization = (JpegLumaQuantizer[i] * quantizationScaleFactor + 50) / 100;
                var chromaQuantization = (JpegChromaQuantizer[i] * quantizationScaleFactor + 50) / 100;

                // Clamping keeps every entry within 1 to 255: a Q of 1 gives a factor of 5000, so
                // 16 becomes 800 and is cut to 255.
                lumaQuantizerTable[i] = LimitQuantization(lumaQuantization);
                chromaQuantizerTable[i] = LimitQuantization(chromaQuantization);
            }

            return new List<byte[]> {
                                        lumaQuantizerTable,
                                        chromaQuantizerTable
                                    };
        }

        private static int GetQuantizationScaleFactor(byte quantization)
        {
            // from the C source for the RFC 2435 decoder 
            var quantizationLimited = quantization;
            if (quantizationLimited < 1)
            {
                quantizationLimited = 1;
            }

            if (quantizationLimited > 99)
            {
                quantizationLimited = 99;
            }

            // The test uses the unclamped Q, so a Q of 0 still takes this branch with the clamped
            // divisor 1 and yields 5000 instead of dividing by zero.
            if (quantization < 50)
            {
                return 5000 / quantizationLimited;
            }

            // A Q of 50 gives 200 - 100 = 100, which leaves the base tables unchanged, and a Q of
            // 75 gives 50; any Q from 99 to 127 is clamped to 99 and gives 2.
            return 200 - quantizationLimited * 2;
        }

        private static byte LimitQuantization(int quantizationValue)
        {
            if (quantizationValue < 1)
            {
                quantizationValue = 1;
            }
            else if (quantizationValue > 255)
            {
                quantizationValue = 255;
            }
            return Convert.ToByte(quantizationValue);
        }

        private static List<byte[]> ParseQuantizationHeaders(byte[] rtpData, uint quantizationHeaderStartIndex)
        {
            // Requires the four fixed bytes to lie inside rtpData; subtracting a uint from an int
            // is done in long, so a start index past the end gives a negative value instead of
            // wrapping.
            if (rtpData.Length - quantizationHeaderStartIndex < FixedHeaderLength ||
                quantizationHeaderStartIndex + FixedHeaderLength - 1 >= rtpData.Length)
            {
                throw new GeneralMediaException("The format of the Quantization Table header is incorrect");
            }

            // Offset 0 of the header is skipped, offset 1 is the precision and offsets 2 to 3 hold
            // the table length in bytes.
            var precision = rtpData[quantizationHeaderStartIndex + 1];
            var encodedQuantizationTableLength = BitManipulator.BigEndianToUInt16(rtpData, quantizationHeaderStartIndex + 2);

            if (precision != 0)
            {
                throw new GeneralMediaException("Only precision 0 is supported.");
            }

            if (encodedQuantizationTableLength == 0)
            {
                throw new GeneralMediaException("The length of the quantization tables may not be zero");
            }

            // Rounds the length up to whole tables because the loop below copies 64 bytes per
            // table: a length of 100 needs 128 bytes and gives two tables.
            var tableBytesToCopy = (long)((encodedQuantizationTableLength + TableSize - 1) / TableSize) * TableSize;
            if ((long)rtpData.Length - quantizationHeaderStartIndex - FixedHeaderLength < tableBytesToCopy)
            {
                throw new GeneralMediaException("The length of the quantization tables exceeds the packet data");
            }

            var quantizationTables = new List<byte[]>();
            // Steps by one table while i is below the encoded length, so a partial last table is
            // still copied as a full 64 bytes.
            for (var i = 0u; i < encodedQuantizationTableLength; i += TableSize)
            {
                var currentQuantizationTable = new byte[TableSize];
                Array.Copy(rtpData,
                    quantizationHeaderStartIndex + FixedHeaderLength + i,
                    currentQuantizationTable, 0, TableSize);
                quantizationTables.Add(currentQuantizationTable);
            }

            return quantizationTables;
        }
    }
}
