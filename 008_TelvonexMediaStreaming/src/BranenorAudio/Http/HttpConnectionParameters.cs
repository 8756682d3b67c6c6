/*
 * Carries everything needed for one HTTP request: the method, an absolute URI, an optional body,
 * headers, the version, authentication, the interface, a proxy and a careless-mode flag. The
 * constructor rejects a relative URI and replaces null headers and null authentication with empty
 * defaults, so readers of those two properties never get null.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Protocols.Http;

namespace Telvonex.MediaStreaming.BranenorAudio.Http;

public class HttpConnectionParameters
{
    public HttpConnectionParameters(
        HttpMethod method,
        Uri uri,
        IEnumerable<byte>? body = null,
        HttpRequestHeaders? additionalHeaders = null,
        HttpVersion httpVersion = HttpVersion.Version1Dot1,
        AuthenticationParameters? authenticationParameters = null,
        string? interfaceId = null,
        bool useCarelessMode = false,
        string? proxyAddress = null
        )
    {
        // A relative uri such as "audio/transmit.cgi" fails here, before any property is set.
        Parameter.Requires(uri.IsAbsoluteUri, "The specified uri is not absolute.");

        this.Method = method;
        this.Uri = uri;
        this.Body = body;
        this.AdditionalHeaders = additionalHeaders ?? new HttpRequestHeaders();
        this.HttpVersion = httpVersion;
        // The default has no credentials, Basic not allowed and no certificate callback, following
        // the AuthenticationParameters constructor defaults.
        this.AuthenticationParameters = authenticationParameters ?? new AuthenticationParameters(null);
        this.InterfaceId = interfaceId;
        this.UseCarelessMode = useCarelessMode;
        this.ProxyAddress = proxyAddress;
    }

    public HttpMethod Method { get; private set; }

    public Uri Uri { get; private set; }

    public IEnumerable<byte>? Body { get; private set; }

    public HttpRequestHeaders AdditionalHeaders { get; private set; }

    public HttpVersion HttpVersion { get; private set; }

    public AuthenticationParameters AuthenticationParameters { get; private set; }

    public string? InterfaceId { get; private set; }

    public bool UseCarelessMode { get; private set; }

    public string? ProxyAddress { get; private set; }
}
