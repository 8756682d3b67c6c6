using System.Collections.Generic;
using System.Linq;
using System.Net;
using Telvonex.Core.Contracts;

namespace Telvonex.RemoteAccess.Turn
{
	/// <summary>
	/// Data from successful turn Allocation.
	/// </summary>
	internal class AllocationResult
	{
		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="AllocationResult" /> class.
		/// </summary>
		/// <param name="nonce">The nonce.</param>
		/// <param name="realm">The realm.</param>
		/// <param name="relayEndPoint">The relay end point for sending/receiving data</param>
		////////////////////////////////////////////////////////////////////////
		public AllocationResult(IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm, IPEndPoint relayEndPoint)
		{
			// Nonce and realm must not be null, since they are the values the server issued for
			// signing later requests. The relay end point is not checked and may be null.
			Parameter.RequiresNotNull(realm, nameof(realm));
			Parameter.RequiresNotNull(nonce, nameof(nonce));
			Nonce = nonce;
			Realm = realm;
			IpEndPoint = relayEndPoint;
		}

		public IReadOnlyList<byte> Realm { get; private set; }

		public IReadOnlyList<byte> Nonce { get; private set; }

		public IPEndPoint IpEndPoint { get; }
	}
}
