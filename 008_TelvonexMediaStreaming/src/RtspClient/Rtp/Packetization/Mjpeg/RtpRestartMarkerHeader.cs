/*
 * Reads the four-byte RFC 2435 Restart Marker header into an object whose values are set only
 * once: a 16-bit restart interval, the First and Last flags and a restart count. Parse is the only
 * way to build one, and it first requires a non-null array of at least four bytes.
 */
using System;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization.Mjpeg
{
    /// <summary>
    /// This class represents a RTP Restart Marker header according to RFC 2435 (http://tools.ietf.org/html/rfc2435).
    /// </summary>
    internal class RtpRestartMarkerHeader
    {
        public const uint RestartMarkerHeaderLengthInBytes = 4;

        private RtpRestartMarkerHeader(UInt32 interval, Boolean first, Boolean last, UInt32 restartCount)
        {
            Interval = interval;
            First = first;
            Last = last;
            RestartCount = restartCount;
        }

        public UInt32 Interval { get; private set; }

        public Boolean First { get; private set; }

        public Boolean Last { get; private set; }

        public UInt32 RestartCount { get; private set; }

        public static RtpRestartMarkerHeader Parse(Byte[] restartMarkerHeaderData)
        {
            Parameter.RequiresNotNull(restartMarkerHeaderData);
            Parameter.Requires(restartMarkerHeaderData.Length >= RestartMarkerHeaderLengthInBytes);

            // The interval comes from bytes 0 to 1, read big-endian, and both flags come from byte
            // 2.
            var restartInterval = BitManipulator.BigEndianToUInt16(restartMarkerHeaderData, 0);
            var first = BitManipulator.GetBitField(restartMarkerHeaderData[2], 0);
            var last = BitManipulator.GetBitField(restartMarkerHeaderData[2], 1);
            // The arguments 18 and 14 match RFC 2435's 32-bit layout, in which a 14-bit restart
            // count fills the bits after the 16-bit interval and the two flags.
            var restartCount = BitManipulator.BigEndianToUInt32(restartMarkerHeaderData, 18, 14);

            return new RtpRestartMarkerHeader(restartInterval, first, last, restartCount);         
        }
    }
}
