/*
 * Carries one outgoing request: the stream to write to, the encoded bytes and the transaction id,
 * plus the nonce, realm and credentials for authenticated requests. The three-argument constructor
 * leaves Nonce, Realm and Credentials null; the six-argument one chains to it first, then requires
 * all three non-null.
 */
using System.Collections.Generic;
using System.Net;
using Telvonex.Core.Contracts;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn
{
	internal class TurnRequest
	{
		/// <summary>
		/// The chained constructor's null checks run before these, so a null stream fails before a
		/// null nonce is reported.
		/// </summary>
		public TurnRequest(IStreamWrapper stream, byte[] request, byte[] transactionId, 
			IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm, NetworkCredential credentials) : 
				this(stream, request, transactionId)
		{
			Parameter.RequiresNotNull(nonce, nameof(nonce));
			Parameter.RequiresNotNull(realm, nameof(realm));
			Parameter.RequiresNotNull(credentials, nameof(credentials));
			Nonce = nonce;
			Realm = realm;
			Credentials = credentials;
		}

		/// <summary>
		/// The request array is stored by reference and exposed as IReadOnlyList, so changes made
		/// by the caller afterwards show through Request.
		/// </summary>
		public TurnRequest(IStreamWrapper stream, byte[] request, byte[] transactionId)
		{
			Parameter.RequiresNotNull(stream, nameof(stream));
			Parameter.RequiresNotNull(request, nameof(request));
			Parameter.RequiresNotNull(transactionId, nameof(transactionId));
			Stream = stream;
			Request = request;
			TransactionId = transactionId;
		}

		public IStreamWrapper Stream { get; private set; }

		public IReadOnlyList<byte> Request { get; private set; }

		public IReadOnlyList<byte> Nonce { get; private set; }

		public IReadOnlyList<byte> Realm { get; private set; }

		public byte[] TransactionId { get; private set; }

		public NetworkCredential Credentials { get; private set; }
	}
}
