/*
 * Bundles a stream, the request bytes and a transaction id, and optionally a nonce, a realm and
 * credentials for requests that carry authentication data.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
    using System.Collections.Generic;
    using System.Net;
    using Telvonex.Core.Contracts;
    using Telvonex.RemoteAccess.Net;

    internal class TurnRequest
    {
        #region Constructors

        /// <summary>
        /// Chains to the three-argument constructor, so stream, request and transaction id are
        /// checked before nonce, realm and credentials.
        /// </summary>
        public TurnRequest(
            IStreamWrapper stream,
            byte[] request,
            byte[] transactionId,
            IReadOnlyList<byte> nonce,
            IReadOnlyList<byte> realm,
            NetworkCredential credentials)
            : this(stream, request, transactionId)
        {
            Parameter.RequiresNotNull(nonce);
            Parameter.RequiresNotNull(realm);
            Parameter.RequiresNotNull(credentials);

            this.Nonce = nonce;
            this.Realm = realm;
            this.Credentials = credentials;
        }

        /// <summary>
        /// Leaves Nonce, Realm and Credentials null, so code that reads them must allow for a
        /// request built without them.
        /// </summary>
        public TurnRequest(IStreamWrapper stream, byte[] request, byte[] transactionId)
        {
            Parameter.RequiresNotNull(stream);
            Parameter.RequiresNotNull(request);
            Parameter.RequiresNotNull(transactionId);

            this.Stream = stream;
            this.Request = request;
            this.TransactionId = transactionId;
        }

        #endregion

        public IStreamWrapper Stream { get; private set; }

        public IReadOnlyList<byte> Request { get; private set; }

        public IReadOnlyList<byte> Nonce { get; private set; }

        public IReadOnlyList<byte> Realm { get; private set; }

        public byte[] TransactionId { get; private set; }

        public NetworkCredential Credentials { get; private set; }
    }
}
