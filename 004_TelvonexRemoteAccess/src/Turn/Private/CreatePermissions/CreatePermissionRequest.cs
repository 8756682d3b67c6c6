/*
 * Immutable bundle of what one CreatePermission request needs: the stream to write on, the peer
 * endpoint to authorize, and the credentials, nonce and realm that authenticate it. Every value is
 * fixed at construction, and RetryAttempts is 1 when the caller leaves it out.
 */
using System.Collections.Generic;
using System.Net;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn.Private.CreatePermissions
{
    internal class CreatePermissionRequest
    {
        public CreatePermissionRequest(IStreamWrapper stream, IPEndPoint peerAddress, NetworkCredential credentials, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm, int retryAttempts = 1)
        {
            Stream = stream;
            PeerAddress = peerAddress;
            Credentials = credentials;
            Nonce = nonce;
            Realm = realm;
            RetryAttempts = retryAttempts;
        }

        public IStreamWrapper Stream { get; }

        public IPEndPoint PeerAddress { get; }

        public NetworkCredential Credentials { get; }

        public IReadOnlyList<byte> Nonce { get; }

        public IReadOnlyList<byte> Realm { get; }

        public int RetryAttempts { get; }
    }
}
