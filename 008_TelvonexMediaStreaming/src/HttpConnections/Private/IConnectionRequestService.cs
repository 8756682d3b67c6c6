/*
 * Prepares a connection in two steps: CreateConnectionRequest turns connection parameters into an
 * HttpConnectionRequest, and TrySetAuthorizationHeader takes such a request and returns one.
 */
using System.Security.Cryptography.X509Certificates;
using Telvonex.MediaStreaming.Protocols.Http;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;

namespace Telvonex.MediaStreaming.HttpConnections.Private
{
    internal interface IConnectionRequestService
    {
        HttpConnectionRequest CreateConnectionRequest(HttpConnectionParameters httpConnectionParameters);
        HttpConnectionRequest TrySetAuthorizationHeader(HttpConnectionRequest request);
    }
}
