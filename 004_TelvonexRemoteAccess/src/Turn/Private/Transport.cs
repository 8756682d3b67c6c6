/*
 * Provides the fixed bytes of a requested-transport attribute that asks for TCP.
 */
using Telvonex.RemoteAccess.Common;

namespace Telvonex.RemoteAccess.Turn.Private
{
    internal static class Transport
    {
        #region Fields (4)

        internal const byte TransportAsTcp = 6;
        internal static readonly byte[] RequestedTransportAttribute = new byte[] { 0x00, 0x19 };
        internal static readonly byte[] RequestedTransportMessageLength = new byte[] { 0x00, 0x04 };

        /// <summary>
        /// Laid out as the two type bytes, then two length bytes giving a four-byte value, then the
        /// transport byte followed by three zero bytes that fill the value to four bytes.
        /// </summary>
        internal static readonly byte[] Attribute =
            new byte[]
            {
                RequestedTransportAttribute[0], RequestedTransportAttribute[1], RequestedTransportMessageLength[0], RequestedTransportMessageLength[1],
                TransportAsTcp, 0x00, 0x00, 0x00
            };

        #endregion Fields
    }
}
