using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace Telvonex.RemoteAccess.Turn
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Result object for connect requests
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal class ConnectResult
	{
		#region Constructors (1) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectResult"/> class.
		/// </summary>
		/// <param name="connectionId">The connection id.</param>
		////////////////////////////////////////////////////////////////////////
		public ConnectResult(IReadOnlyList<byte> connectionId)
		{
			// The connection id is required. ProtocolParser.ParseConnectionId returns a copied
			// array, so the id does not share storage with the parsed attribute.
			Parameter.RequiresNotNull(connectionId, nameof(connectionId));
			ConnectionId = connectionId;
		}

		#endregion Constructors 

		#region Properties (1) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the connection id.
		/// </summary>
		////////////////////////////////////////////////////////////////////////
		public IReadOnlyList<byte> ConnectionId { get; private set; }

		#endregion Properties 
	}
}
