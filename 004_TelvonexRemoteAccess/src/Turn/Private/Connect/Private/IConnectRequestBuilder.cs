/*
 * Encodes a Connect request for a peer endpoint as bytes, using nonce, realm and credentials under
 * the given transaction id.
 */
using System.Collections.Generic;
using System.Net;
using Telvonex.RemoteAccess.Turn.Private.Allocate.Private;

namespace Telvonex.RemoteAccess.Turn.Private.Connect.Private
{
    interface IConnectRequestBuilder
    {
        byte[] CreateConnectRequest(IPEndPoint peerEndPoint, IReadOnlyList<byte> nonce, NetworkCredential credentials, IReadOnlyList<byte> realm, byte[] transactionId);
    }
}
