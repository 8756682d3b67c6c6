/*
 * Holds the eight-byte attribute block for a refresh request that deletes an allocation: a
 * LIFETIME attribute whose value is zero seconds, which the TURN standard treats as a request to
 * remove the allocation.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Request body for a delete allocation request.
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal static class DeleteAllocation
	{
		internal static readonly byte[] LifetimeAttribute = { 0x00, 0x0D };
		internal static readonly byte[] LifetimeAttributeLength = { 0x00, 0x04 };

		internal const byte DeleteAllocationRefreshEmptyAttribute = 0x00;

		/// <summary>
		/// Two type bytes, two length bytes saying 4, then four zero value bytes; the length field
		/// must stay equal to the number of value bytes that follow.
		/// </summary>
		internal static readonly byte[] Attribute = { LifetimeAttribute[0], LifetimeAttribute[1], LifetimeAttributeLength[0], LifetimeAttributeLength[1],
			DeleteAllocationRefreshEmptyAttribute, DeleteAllocationRefreshEmptyAttribute, DeleteAllocationRefreshEmptyAttribute, DeleteAllocationRefreshEmptyAttribute };
	}
}
