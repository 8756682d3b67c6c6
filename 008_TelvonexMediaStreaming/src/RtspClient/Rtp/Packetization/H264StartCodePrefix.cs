using System.Collections.Generic;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization
{
    /// <summary>
    ///     class for start code prefixes
    /// </summary>
    internal class H264StartCodePrefix
    {
        /// <summary>
        /// Private so only the two static prefixes exist.
        /// </summary>
        private H264StartCodePrefix(IEnumerable<byte> data)
        {
            Data = data;
        }

        /// <summary>
        ///     three byte code for start code prefix
        /// </summary>
        public static H264StartCodePrefix ThreeByte => ThreeByteStartCodePrefix;

        /// <summary>
        ///     four byte code for start code prefix
        /// </summary>
        public static H264StartCodePrefix FourByte => FourByteStartCodePrefix;

        /// <summary>
        ///     bytes of the start code prefix
        /// </summary>
        public IEnumerable<byte> Data { get; private set; }

        /// <summary>
        /// The H.264 Annex B start code 0,0,1 marks where each NAL unit begins; both instances are
        /// shared, so callers must not cast Data back to an array and write to it.
        /// </summary>
        private static readonly H264StartCodePrefix
            ThreeByteStartCodePrefix = new H264StartCodePrefix(new byte[] {0, 0, 1});

        /// <summary>
        /// The four-byte form adds a leading zero byte.
        /// </summary>
        private static readonly H264StartCodePrefix FourByteStartCodePrefix =
            new H264StartCodePrefix(new byte[] {0, 0, 0, 1});
    }
}
