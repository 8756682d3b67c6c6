/*
 * Bundles what a refresh of an existing allocation needs: the control stream to send on, the
 * allocation's nonce, realm and relay endpoint, and the credentials for message integrity. The
 * constructor rejects null for all three; ControlStream and AllocationResult keep public setters,
 * while Credentials is fixed at construction.
 */
using System.Net;
using Telvonex.Core.Contracts;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn.Private
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Represents a request for a RefreshAllocation request.
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal class RefreshAllocationRequest
	{
		public RefreshAllocationRequest(IStreamWrapper controlStream, AllocationResult allocationResult, NetworkCredential credentials)
		{
			Parameter.RequiresNotNull(controlStream, nameof(controlStream));
			Parameter.RequiresNotNull(allocationResult, nameof(allocationResult));
			Parameter.RequiresNotNull(credentials, nameof(credentials));
			ControlStream = controlStream;
			AllocationResult = allocationResult;
			Credentials = credentials;
		}
		public IStreamWrapper ControlStream { get; set; }

		public AllocationResult AllocationResult { get; set; }

		public NetworkCredential Credentials { get; private set; }
	}
}
