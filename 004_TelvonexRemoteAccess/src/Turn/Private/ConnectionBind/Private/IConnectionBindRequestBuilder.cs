/*
 * Encodes a ConnectionBind request naming a connection id, using nonce, realm and credentials
 * under the given transaction id.
 */
using System.Collections.Generic;
using System.Net;

namespace Telvonex.RemoteAccess.Turn.Private.ConnectionBind.Private
{
    interface IConnectionBindRequestBuilder
    {
        byte[] CreateConnectionBindRequest(IReadOnlyList<byte> connectionId, IReadOnlyList<byte> nonce, NetworkCredential credentials, IReadOnlyList<byte> realm, byte[] transactionId);
    }
}
