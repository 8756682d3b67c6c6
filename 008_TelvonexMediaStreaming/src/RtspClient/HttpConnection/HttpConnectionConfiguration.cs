/*
 * Immutable public settings for an HTTP connection: target URL, optional credentials or custom
 * authentication header, timeouts, user agent, TLS certificate callback, network interface, proxy
 * address, extra headers and POST content length. Only the URL is validated; every other value is
 * stored as given.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

public class HttpConnectionConfiguration
{
    /// <summary>
    /// By default Basic authentication is allowed and the POST content length is 32767; the other
    /// optional values default to null.
    /// </summary>
    public HttpConnectionConfiguration(Uri url, NetworkCredential? credentials,
        TimeSpan connectTimeout, TimeSpan keepConnectionTimeout, string? userAgentName,
        bool allowBasicAuthentication = true, RemoteCertificateValidationCallback? remoteCertificateValidationCallback = null,
        string? interfaceId = null, KeyValuePair<string, string>? customAuthenticationHeader = null,
        IReadOnlyDictionary<string, string>? additionalHeaders = null,
        int httpPostContentLength = 32767, string? proxyAddress = null)
    {
        // A null URL fails here at construction, not later when the connection is built.
        ArgumentNullException.ThrowIfNull(url, nameof(url));

        Url = url;
        Credentials = credentials;
        ConnectTimeout = connectTimeout;
        KeepConnectionTimeout = keepConnectionTimeout;
        UserAgentName = userAgentName;
        AllowBasicAuthentication = allowBasicAuthentication;
        RemoteCertificateValidationCallback = remoteCertificateValidationCallback;
        InterfaceId = interfaceId;
        CustomAuthenticationHeader = customAuthenticationHeader;
        // A missing dictionary becomes an empty one, so AdditionalHeaders is never null and can be
        // enumerated without checks.
        AdditionalHeaders = additionalHeaders ?? new Dictionary<string, string>();
        HttpPostContentLength = httpPostContentLength;
        ProxyAddress = proxyAddress;
    }

    public string? ProxyAddress { get; }

    public Uri Url { get; }

    public NetworkCredential? Credentials { get; }

    public TimeSpan ConnectTimeout { get; }

    public TimeSpan KeepConnectionTimeout { get; }

    public string? UserAgentName { get; }

    public bool AllowBasicAuthentication { get; }

    public RemoteCertificateValidationCallback? RemoteCertificateValidationCallback { get; }

    public string? InterfaceId { get; }

    public KeyValuePair<string, string>? CustomAuthenticationHeader { get; }

    public IReadOnlyDictionary<string, string> AdditionalHeaders { get; }

    public int HttpPostContentLength { get; }
}
