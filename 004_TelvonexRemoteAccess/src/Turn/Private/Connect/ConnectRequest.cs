/*
 * Immutable inputs for a TURN Connect request: the stream, the peer endpoint, the credentials, the
 * nonce and realm for the first signing, and a retry count.
 */
using System.Collections.Generic;
using System.Net;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn.Private.Connect {
    internal class ConnectRequest {
        /// <summary>
        /// The default of 1 allows one unauthorized retry inside the sender's loop before its final
        /// uncaught send.
        /// </summary>
        public ConnectRequest(IStreamWrapper stream, IPEndPoint peerAddress, NetworkCredential credentials, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm, int retryAttempts = 1) {
            Realm = realm;
            RetryAttempts = retryAttempts;
            Nonce = nonce;
            Credentials = credentials;
            Stream = stream;
            PeerAddress = peerAddress;
        }

        public IStreamWrapper Stream { get; private set; }

        public IPEndPoint PeerAddress { get; private set; }

        public NetworkCredential Credentials { get; private set; }

        public IReadOnlyList<byte> Nonce { get; private set; }

        public IReadOnlyList<byte> Realm { get; private set; }

        public int RetryAttempts { get; private set; }
    }
}
