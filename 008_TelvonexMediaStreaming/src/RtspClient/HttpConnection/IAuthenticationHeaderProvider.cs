/*
 * Returns authentication headers for an HTTP request under given parameters, possibly null.
 */
using Telvonex.MediaStreaming.Protocols.Http;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

internal interface IAuthenticationHeaderProvider
{
    HttpRequestHeaders? GetHeaders(HttpParameters parameters, HttpRequest httpRequest);
}
