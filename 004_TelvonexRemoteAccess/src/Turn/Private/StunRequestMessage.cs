/*
 * Holds two-byte values in network byte order, one per kind of request sent. Each fills the
 * message type field at the start of a STUN header.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.RemoteAccess.Net;

    internal static class StunRequestMessage
    {
        #region Fields

        internal static readonly byte[] StunBindingMessage = { 0x00, 0x01 };

        internal static readonly byte[] AllocateRequestMessage = { 0x00, 0x03 };

        internal static readonly byte[] RefreshAllocationRequestMessage = { 0x00, 0x04 };

        internal static readonly byte[] ConnectRequestMessage = { 0x00, 0x0A };

        internal static readonly byte[] ConnectionBindRequestMessage = { 0x00, 0x0B };

        #endregion
    }
}
