/*
 * Two shared start code prefixes, three and four bytes long; the private constructor means only
 * these instances exist.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.IsoIec14496
{
    internal class H264StartCodePrefix
    {
        private H264StartCodePrefix(IEnumerable<byte> data)
        {
            Data = data;
        }

        public IEnumerable<byte> Data { get; }

        private static readonly H264StartCodePrefix ThreeByteStartCodePrefix = new H264StartCodePrefix(new byte[] { 0x00, 0x00, 0x01 });

        private static readonly H264StartCodePrefix FourByteStartCodePrefix = new H264StartCodePrefix(new byte[] { 0x00, 0x00, 0x00, 0x01 });

        /// <summary>
        /// Static initializers run in textual order, so the backing fields above are set before
        /// these properties read them.
        /// </summary>
        public static H264StartCodePrefix ThreeByte { get; } = ThreeByteStartCodePrefix;

        public static H264StartCodePrefix FourByte { get; } = FourByteStartCodePrefix;
    }
}
