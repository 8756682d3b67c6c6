/*
 * Internal per-request HTTP settings that the authentication header provider and connectors read:
 * URL, user agent, credentials or custom header, Basic-authentication permission, extra headers
 * and POST content length.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

internal class HttpParameters
{
    public HttpParameters(Uri url, string? userAgentName, NetworkCredential? credentials, bool allowBasicAuthentication,
        KeyValuePair<string, string>? customAuthenticationHeader = null,
        IReadOnlyDictionary<string, string>? additionalHeaders = null,
        int httpPostContentLength = 32767)
    {
        // Unlike the public configuration, this constructor does not check the URL for null.
        Url = url;
        UserAgentName = userAgentName;
        Credentials = credentials;
        AllowBasicAuthentication = allowBasicAuthentication;
        CustomAuthenticationHeader = customAuthenticationHeader;
        // Null extra headers become an empty dictionary, so consumers can enumerate
        // AdditionalHeaders without a null check.
        AdditionalHeaders = additionalHeaders ?? new Dictionary<string, string>();
        HttpPostContentLength = httpPostContentLength;
    }

    public Uri Url { get; }

    public string? UserAgentName { get; }

    public NetworkCredential? Credentials { get; }

    public bool AllowBasicAuthentication { get; }

    public KeyValuePair<string, string>? CustomAuthenticationHeader { get; }

    public IReadOnlyDictionary<string, string> AdditionalHeaders { get; }
   
    public int HttpPostContentLength { get; }
}
