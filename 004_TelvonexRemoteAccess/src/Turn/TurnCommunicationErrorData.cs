using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace Telvonex.RemoteAccess.Turn
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Error data from a <c>TurnCommunicationRequest</c>
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	public class TurnCommunicationErrorData
	{
		#region Constructors (1) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Initializes a new instance of the <see cref="TurnCommunicationErrorData" /> class.
		/// </summary>
		/// <param name="nonce">The nonce.</param>
		/// <param name="realm">The realm.</param>
		////////////////////////////////////////////////////////////////////////
		public TurnCommunicationErrorData(IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm)
		{
			// Both values are required because an Unauthorized response must carry a new nonce and
			// realm. The caller needs them to sign the retried request.
			Parameter.RequiresNotNull(nonce, nameof(nonce));
			Parameter.RequiresNotNull(realm, nameof(realm));
			Nonce = nonce;
			Realm = realm;
		}

		#endregion Constructors 

		#region Properties (2) 

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the nonce.
		/// </summary>
		////////////////////////////////////////////////////////////////////////
		public IReadOnlyList<byte> Nonce { get; private set; }

		////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the realm.
		/// </summary>
		////////////////////////////////////////////////////////////////////////
		public IReadOnlyList<byte> Realm { get; private set; }

		#endregion Properties 
	}
}
