/*
 * Encodes Allocate requests as bytes, either unauthenticated with only a transaction id, or with
 * nonce, realm and credentials.
 */
using System.Collections.Generic;
using System.Net;

namespace Telvonex.RemoteAccess.Turn.Private.Allocate.Private
{
    interface IAllocateRequestBuilder
    {
        byte[] CreateAllocateRequest(IReadOnlyList<byte> nonce, NetworkCredential credentials, IReadOnlyList<byte> realm, byte[] transactionId);

        byte[] CreateUnauthorizedAllocateRequest(byte[] transactionId);
    }
}
