/*
 * Provides the two H.264 start code patterns, 00 00 01 and 00 00 00 01, as shared read-only
 * instances; the private constructor allows no other patterns to be created.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Codecs.H264
{
    internal class H264StartCodePrefix
    {
        private static readonly H264StartCodePrefix ThreeByteStartCodePrefix = new H264StartCodePrefix(new byte[] {
            0x00, 0x00, 0x01 });

        private static readonly H264StartCodePrefix FourByteStartCodePrefix = new H264StartCodePrefix(new byte[] {
            0x00, 0x00, 0x00, 0x01 });

        public static H264StartCodePrefix ThreeByte { get; } = ThreeByteStartCodePrefix;
        public static H264StartCodePrefix FourByte { get; } = FourByteStartCodePrefix;

        private H264StartCodePrefix(IReadOnlyList<byte> data)
        {
            Data = data;
        }

        /// <summary>
        /// Pattern bytes in stream order: three for ThreeByte, four for FourByte.
        /// </summary>
        public IReadOnlyList<byte> Data { get; }
    }
}
