/*
 * Decides whether a request URL needs a proxy and returns a proxy URL, or null.
 */
namespace Telvonex.MediaStreaming;

internal interface IHttpProxyService
{
    Uri? TryGetProxyUrl(Uri requestUrl, string? proxyAddress = null);
    bool ShouldUseProxy(Uri requestUrl);
}
