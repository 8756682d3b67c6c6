/*
 * Turns HttpConnectionParameters into an HttpConnectionRequest in one pass: the proxy service may
 * supply a proxy URL, which then becomes the address to connect to, and the request line carries
 * an absolute URI through a proxy or only the path and query without one. Headers are merged from
 * the caller's additional headers, a default user agent and HTTP/1.1 defaults. An Authorization
 * header is added only when the credentials hold both a user name and a password.
 * TrySetAuthorizationHeader can also be called on its own, and it returns a new request rather
 * than changing the one it was given.
 */
namespace Telvonex.MediaStreaming.HttpConnections.Private
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Protocols.Http;
    using Telvonex.MediaStreaming.Protocols.HttpAuthentication;

    internal class ConnectionRequestService : IConnectionRequestService
    {
        private const string UserAgentDefaultValue = "Telvonex.MediaStreaming";
        private readonly IAuthenticationService authenticationService;
        private readonly IHttpProxyService httpProxyService;

        public ConnectionRequestService(IAuthenticationService authenticationService, IHttpProxyService httpProxyService)
        {
            this.authenticationService = authenticationService;
            this.httpProxyService = httpProxyService;
        }

        public HttpConnectionRequest CreateConnectionRequest(HttpConnectionParameters httpConnectionParameters)
        {
            var resourceUri = httpConnectionParameters.Uri;
            // A null result means no proxy applies, so the connection goes straight to the
            // resource URI.
            var proxyUri = this.httpProxyService.TryGetProxyUrl(resourceUri, httpConnectionParameters.ProxyAddress);
            var connectionAddress = proxyUri ?? resourceUri;
            var requestUri = CreateRequestUri(proxyUri != null, resourceUri);
            var headers = CreateHttpRequestHeaders(httpConnectionParameters);
            
            var request = new HttpConnectionRequest(
                    new HttpRequest(
                            httpConnectionParameters.Method,
                            requestUri,
                            headers.ToDictionary(),
                            httpConnectionParameters.Body,
                            httpConnectionParameters.HttpVersion),
                    new ResourceHost(
                        resourceUri.Scheme,
                        resourceUri.Host,
                        resourceUri.Port),
                    httpConnectionParameters.AuthenticationParameters,
                    connectionAddress,
                    httpConnectionParameters.InterfaceId,
                    httpConnectionParameters.UseCarelessMode);

            // Credentials that are null or have an empty user name or password skip authorization
            // entirely, and the request goes out without that header.
            if (ContainsCredentials(request.AuthenticationParameters.Credentials))
            {
                request = this.TrySetAuthorizationHeader(request);
            }

            return request;
        }

        /// <summary>
        /// Callers must check the credentials first. The authentication service may return null, in
        /// which case an empty header set is appended and the request keeps its other contents. An
        /// AuthenticationException is rethrown as UnauthorizedMediaAccessException naming the
        /// resource host.
        /// </summary>
        public HttpConnectionRequest TrySetAuthorizationHeader(HttpConnectionRequest request)
        {
            Parameter.Requires(ContainsCredentials(request.AuthenticationParameters.Credentials));

            IAuthorizationHeader authorizationHeader;
            try
            {
                authorizationHeader = this.authenticationService.TryGenerateAuthorizationHeader(request.ResourceHost, request.HttpRequest.Method.ToText(), request.HttpRequest.Uri, request.AuthenticationParameters.Credentials, request.AuthenticationParameters.AllowBasic);
            }
            catch (AuthenticationException exception)
            {
                throw new UnauthorizedMediaAccessException(FormattableString.Invariant($"Cannot use authentication challenge from {request.ResourceHost.Address}."), exception);
            }

            var authorizationHeaders = new HttpRequestHeaders();
            if (authorizationHeader != null)
            {
                authorizationHeaders.Authorization = authorizationHeader.ToText();
            }

            return new HttpConnectionRequest(
                request.HttpRequest.AppendHeaders(authorizationHeaders),
                request.ResourceHost,
                request.AuthenticationParameters,
                request.ConnectionAddress,
                request.InterfaceId,
                request.UseCarelessMode);
        }

        /// <summary>
        /// Additional headers are copied into a new collection, so the caller's AdditionalHeaders
        /// instance is never written to. Defaults only fill in headers the caller left empty.
        /// </summary>
        private static HttpRequestHeaders CreateHttpRequestHeaders(HttpConnectionParameters parameters)
        {
            var headers = new HttpRequestHeaders();
            foreach (var additionalHeader in parameters.AdditionalHeaders.ToDictionary())
            {
                headers.Add(additionalHeader.Key, additionalHeader.Value);
            }

            SetUserAgentHeader(headers);

            if (parameters.HttpVersion == HttpVersion.Version1Dot1)
            {
                SetHttp1Dot1Headers(headers, parameters);
            }

            return headers;
        }

        private static void SetHttp1Dot1Headers(HttpRequestHeaders headers, HttpConnectionParameters parameters)
        {
            var uri = parameters.Uri;
            // Only port 80 is dropped from Host, whatever the scheme. For example, host "cam" on
            // port 443 gives "cam:443".
            headers.Host = uri.Port == 80 ? uri.Host : uri.Host + ":" + uri.Port.ToString();
            // Callers can keep their own value; ConnectionBehavior sets Keep-Alive, which survives
            // here, and otherwise the connection is closed after the response.
            if (string.IsNullOrEmpty(headers.Connection))
            {
                headers.Connection = "close";
            }
        }

        private static void SetUserAgentHeader(HttpRequestHeaders headers)
        {
            if (string.IsNullOrEmpty(headers.UserAgent))
            {
                headers.UserAgent = UserAgentDefaultValue;
            }
        }

        private static Uri CreateRequestUri(bool useHttpProxy, Uri uri)
        {
            var httpUri = new UriBuilder(uri) { Scheme = "http" }.Uri;
            return useHttpProxy ? httpUri : new Uri(httpUri.PathAndQuery, UriKind.Relative);
        }

        private static bool ContainsCredentials(System.Net.NetworkCredential credentials)
        {
            return credentials != null && !string.IsNullOrEmpty(credentials.UserName) && !string.IsNullOrEmpty(credentials.Password);
        }
    }
}
