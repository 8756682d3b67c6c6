/*
 * Two-byte message type codes in network byte order, one per request kind, suited to the
 * messageType argument of RequestBuilderMethods.CreateStunHeader.
 */
namespace Telvonex.RemoteAccess.Turn
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Message types for different Stun requests.
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal static class StunRequestMessage
	{
		/// <summary>
		/// Each array is shared static state, so writing into one would alter every later request
		/// that uses it.
		/// </summary>
		internal static readonly byte[] StunBindingMessage = { 0x00, 0x01 };
		internal static readonly byte[] AllocateRequestMessage = { 0x00, 0x03 };
		internal static readonly byte[] RefreshAllocationRequestMessage = { 0x00, 0x04 };
		internal static readonly byte[] ConnectRequestMessage = { 0x00, 0x0A };
		internal static readonly byte[] ConnectionBindRequestMessage = { 0x00, 0x0B };
		internal static readonly byte[] CreatePermissionRequestMessage = { 0x00, 0x08 };
	}
}
