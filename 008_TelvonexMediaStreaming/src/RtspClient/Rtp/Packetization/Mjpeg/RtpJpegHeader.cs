using System;
using System.Linq;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization.Mjpeg
{
    /// <summary>
    /// This class represents a RTP JPEG header according to RFC 2435 (http://tools.ietf.org/html/rfc2435).
    /// </summary>
    internal class RtpJpegHeader
    {
        /// <summary>
        /// The fixed header is always 8 bytes: offset in bytes 1-3, type in 4, Q in 5, width in 6,
        /// height in 7.
        /// </summary>
        public const int JpegHeaderLengthInBytes = 8;
        private static readonly Byte[] SupportedTypes = {0, 1, 64, 65}; // Based on RFC 2435 the only difference between the supported types and the types supporting Restart marker headers is +-64
        private const int SmallestTypeSupportingRestartMarkers = 64;
        private const int LargestTypeSupportingRestartMarkers = 127;

        internal RtpJpegHeader(Byte type, UInt32 fragmentOffset)
        {
            Type = type;
            FragmentOffset = fragmentOffset;
        }

        public Byte Type { get; private set; }

        public Byte Quantization { get; private set; }

        /// <summary>
        /// Gets the width of the image in pixels.
        /// </summary>
        public Int32 Width { get; private set; }

        /// <summary>
        /// Gets the height of the image in pixels.
        /// </summary>
        public Int32 Height { get; private set; }

        private UInt32 FragmentOffset { get; set; }

        /// <summary>
        /// Determines if this packet corresponds to the first packet of a frame.
        /// </summary>
        public Boolean IsFirstPacketOfFrame()
        {
            return FragmentOffset == 0;
        }

        /// <summary>
        /// Determines if the packet contains a Restart Marker header. See RFC 2435 for description of a Restart Marker header.
        /// </summary>
        public Boolean PacketContainsRestartMarkerHeader()
        {
            // Types 64-127 carry a restart marker header after the main header, but only 64 and 65
            // pass the supported-type check in Parse.
            return Type >= SmallestTypeSupportingRestartMarkers && Type <= LargestTypeSupportingRestartMarkers;
        }

        /// <summary>
        /// Parse the RTP JPEG header according to RFC 2435. http://tools.ietf.org/html/rfc2435.
        /// </summary>
        /// <remarks>
        /// The header contains 8 octets: the type-specific field, 24 bits defining the fragment offset of the packet, 8 bits type,
        /// 8 bits Q-field, followed by 8 bits defining the width and 8 bits defining the height, both in units of 8 pixels.
        /// </remarks>
        public static RtpJpegHeader Parse(Byte[] rtpData)
        {
            // The type is checked before anything else so an unsupported packet throws without
            // building a header.
            var type = rtpData[4];
            EnsureSupportedType(type);
            var jpegHeader = new RtpJpegHeader(type, GetFragmentOffset(rtpData));

            // Quantization, width and height are read only from the first fragment, so later
            // fragments leave them at 0.
            if (jpegHeader.IsFirstPacketOfFrame())
            {
                jpegHeader.Quantization = rtpData[5];
                // Width and height are sent in units of 8 pixels, so shifting left by 3 multiplies
                // by 8; for example 80 gives 640.
                jpegHeader.Width = rtpData[6] << 3;
                jpegHeader.Height = rtpData[7] << 3;
            }

            return jpegHeader;
        }

        private static UInt32 GetFragmentOffset(Byte[] rtpData)
        {
            // The 24-bit offset in bytes 1-3 is padded with a leading zero byte so it can be read
            // as a big-endian 32-bit value.
            return BitManipulator.BigEndianToUInt32(new [] { 
                (Byte) 0, (Byte) rtpData[1], (Byte) rtpData[2], (Byte) rtpData[3] }
                , 0); // Skip the first byte since we pad a zero to convert a three octed field to a 4 octet.
        }

        private static void EnsureSupportedType(Byte type)
        {
            if (SupportedTypes.Contains(type))
            {
                return;
            }

            throw new GeneralMediaException($"Unsupported jpeg type: {type}");
        }
    }
}
