/*
 * Immutable inputs for a ConnectionBind request: the connection ID to bind, the stream to send on,
 * the credentials, and the nonce and realm used to sign the first attempt.
 */
using System.Collections.Generic;
using System.Net;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn.Private.ConnectionBind {
    internal class ConnectionBindRequest {
        public ConnectionBindRequest(IReadOnlyList<byte> connectionId, IStreamWrapper stream, NetworkCredential credentials, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm) {
            Realm = realm;
            Nonce = nonce;
            Credentials = credentials;
            Stream = stream;
            ConnectionId = connectionId;
        }

        public IReadOnlyList<byte> ConnectionId { get; private set; }

        public IStreamWrapper Stream { get; private set; }

        public NetworkCredential Credentials { get; private set; }

        public IReadOnlyList<byte> Nonce { get; private set; }

        public IReadOnlyList<byte> Realm { get; private set; }
    }
}
