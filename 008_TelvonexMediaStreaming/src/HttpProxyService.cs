using Telvonex.MediaStreaming.Private;

namespace Telvonex.MediaStreaming;

/// <summary>
/// Decides whether a request goes through a proxy: the proxy address the caller gives, else the
/// machine's proxy unless it bypasses the destination.
/// </summary>
internal class HttpProxyService : IHttpProxyService
{
    private readonly IWebProxyProvider webProxyProvider;

    public HttpProxyService(IWebProxyProvider webProxyProvider)
    {
        this.webProxyProvider = webProxyProvider;
    }

    public Uri? TryGetProxyUrl(Uri requestUrl, string? proxyAddress = null)
    {
        if (proxyAddress != null)
        {
            return ProxyAddressParser.TryParseProxyAddress(proxyAddress, out var proxyUri) ? proxyUri : null;
        }

        var webProxy = webProxyProvider.GetWebProxy();
        if (webProxy == null || webProxy.IsBypassed(requestUrl))
        {
            return null;
        }

        var proxy = webProxy.GetProxy(requestUrl);
        return proxy == null || proxy == requestUrl ? null : proxy;
    }

    public bool ShouldUseProxy(Uri requestUrl) => TryGetProxyUrl(requestUrl) != null;
}
