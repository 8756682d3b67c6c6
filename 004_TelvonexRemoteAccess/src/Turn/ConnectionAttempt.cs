using System.Collections.Generic;
using System.Net;
using Telvonex.Core.Contracts;

namespace Telvonex.RemoteAccess.Turn
{
	/// <summary>
	/// Represents the incoming <c>Connection Attempt</c> message from the turn server
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal class ConnectionAttempt : TurnMessage
	{
		#region Constructors (1) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectionAttempt"/> class.
		/// </summary>
		/// <param name="connectionId">The connection id.</param>
		/// <param name="peerEndPoint">The peer end point.</param>
		////////////////////////////////////////////////////////////////////////
		public ConnectionAttempt(IReadOnlyList<byte> connectionId, IPEndPoint peerEndPoint)
		{
			Parameter.RequiresNotNull(connectionId, nameof(connectionId));
			ConnectionId = connectionId;
			PeerEndPoint = peerEndPoint;
		}

		#endregion Constructors 

		#region Properties (2) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the connection id.
		/// </summary>
		////////////////////////////////////////////////////////////////////////
		public IReadOnlyList<byte> ConnectionId { get; }

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the peer end point.
		/// </summary>
		////////////////////////////////////////////////////////////////////////
		public IPEndPoint PeerEndPoint { get; }

		#endregion Properties 
	}
}
