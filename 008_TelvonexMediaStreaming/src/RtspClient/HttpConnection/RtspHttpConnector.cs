/*
 * Base class for connectors that tunnel RTSP over HTTP. Subclasses implement ConnectAsync, and
 * this class supplies shared helpers for building their requests. CreateHttpRequest fills the
 * caller's header set with the user agent, no-cache directives, session cookie and host. It then
 * builds an HTTP/1.0 request whose target depends on whether the proxy service selects a proxy for
 * the URL. GetAdditionalHeaders copies caller-supplied headers into a header collection.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.Protocols.Http;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

internal abstract class RtspHttpConnector : IRtspHttpConnector
{
    /// <summary>
    /// MIME type for tunnelled RTSP, exposed for subclasses to use.
    /// </summary>
    protected static readonly string RtspHttpMimeType = "application/x-rtsp-tunnelled";
    private const HttpVersion HttpRequestVersion = HttpVersion.Version1Dot0;
    private const string PragmaHttpHeaderValue = "no-cache";
    private const string CacheControlHttpHeaderValue = "no-cache";
    /// <summary>
    /// Header that carries the caller's session cookie on each request built by CreateHttpRequest.
    /// </summary>
    private const string SessionCookieHttpHeaderName = "x-sessioncookie";

    private readonly IHttpProxyService httpProxyService;

    protected RtspHttpConnector(IHttpProxyService httpProxyService)
    {
        this.httpProxyService = httpProxyService;
    }

    public abstract Task<IExtendedDataChannel> ConnectAsync(HttpParameters parameters, string sessionCookie,
        GetExtendedDataChannelAsync getTcpChannelAsync, CancellationToken ct);
    public abstract Task<IExtendedDataChannel> ConnectAsync(HttpParameters parameters, string sessionCookie,
        GetExtendedDataChannelAsync getTcpChannelAsync, bool useCarelessMode, CancellationToken ct);

    protected static HttpHeaders GetAdditionalHeaders(IReadOnlyDictionary<string, string> additionalHeaders)
    {
        var httpHeaders = new HttpHeaders();

        foreach (var header in additionalHeaders)
        {
            httpHeaders.Add(header.Key, header.Value);
        }

        return httpHeaders;
    }

    protected HttpRequest CreateHttpRequest(HttpMethod httpMethod,
        HttpParameters parameters, HttpRequestHeaders headers, string sessionCookie)
    {
        // Through a proxy the request line carries the absolute URL, which the proxy needs to
        // forward it. A direct connection sends only the path and query, as in "/telvonex?x=1".
        var requestUri = httpProxyService.ShouldUseProxy(parameters.Url)
            ? parameters.Url
            : new Uri(parameters.Url.PathAndQuery, UriKind.Relative);
        // These assignments mutate the passed header object and overwrite any values it already
        // holds, so a caller that reuses it sees these values afterwards.
        headers.UserAgent = parameters.UserAgentName;
        headers.Pragma = PragmaHttpHeaderValue;
        headers.CacheControl = CacheControlHttpHeaderValue;
        headers.SetValue(SessionCookieHttpHeaderName, sessionCookie);
        headers.Host = parameters.Url.Host;

        return new HttpRequest(httpMethod, requestUri, headers.ToDictionary(), null, HttpRequestVersion);
    }
}
