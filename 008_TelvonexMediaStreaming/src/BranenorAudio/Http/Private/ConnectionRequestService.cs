/*
 * Turns connection parameters into a ready-to-send HTTP request plus what is needed to open the
 * socket. CreateConnectionRequest picks the proxy or the target as the connection address and
 * shapes the request URI for proxy or direct use. Headers come from the additional headers, a
 * default User-Agent and, for HTTP/1.1, Host and Connection values. When full credentials are
 * present, TrySetAuthorizationHeader asks the authentication service for an Authorization header.
 */
namespace Telvonex.MediaStreaming.BranenorAudio.Http.Private
{
    #region --- Using ---

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.MediaExceptions;
    using Telvonex.MediaStreaming.Protocols.Http;
    using Telvonex.MediaStreaming.Protocols.HttpAuthentication;

    #endregion

    internal class ConnectionRequestService : IConnectionRequestService
    {
        #region --- Fields ---

        private const string UserAgentDefaultValue = "Telvonex.MediaStreaming";
        private readonly IAuthenticationService authenticationService;
        private readonly IHttpProxyService httpProxyService;

        #endregion

        #region --- Constructors and Destructors ---

        public ConnectionRequestService(
            IAuthenticationService authenticationService,
            IHttpProxyService httpProxyService)
        {
            this.authenticationService = authenticationService;
            this.httpProxyService = httpProxyService;
        }

        #endregion

        #region --- Methods ---

        public HttpConnectionRequest CreateConnectionRequest(HttpConnectionParameters httpConnectionParameters)
        {
            Uri uri = httpConnectionParameters.Uri;

            // A null proxy URL means a direct connection. The connection address then keeps the
            // target's own scheme, which later decides between plain TCP and TLS.
            Uri httpProxyUrl = httpProxyService.TryGetProxyUrl(uri, httpConnectionParameters.ProxyAddress);
            bool hasHttpProxyServer = (httpProxyUrl != null);
            Uri connectionAddress = httpProxyUrl ?? uri;

            Uri requestUri = CreateRequestUri(hasHttpProxyServer, uri);

            HttpRequestHeaders httpRequestHeaders = CreateHttpRequestHeaders(httpConnectionParameters);

            var request = new HttpRequest(
                httpConnectionParameters.Method,
                requestUri,
                httpRequestHeaders.ToDictionary(),
                httpConnectionParameters.Body,
                httpConnectionParameters.HttpVersion);

            // ResourceHost comes from the target URI, not the proxy, so authentication challenges
            // are keyed by the real server.
            var httpConnectionRequest = new HttpConnectionRequest(
                request,
                new ResourceHost(uri.Scheme, uri.Host, uri.Port),
                httpConnectionParameters.AuthenticationParameters,
                connectionAddress,
                httpConnectionParameters.InterfaceId,
                httpConnectionParameters.UseCarelessMode);

            // Without both a user name and a password no Authorization header is attempted, and a
            // 401 from the server is left to the transmit service.
            if (ContainsCredentials(httpConnectionRequest.AuthenticationParameters.Credentials))
            {
                httpConnectionRequest = TrySetAuthorizationHeader(httpConnectionRequest);
            }

            return httpConnectionRequest;
        }

        /// <summary>
        /// Precondition: the credentials have a non-empty user name and password. A null header
        /// from the authentication service gives a request with no Authorization value. An
        /// AuthenticationException becomes UnauthorizedAccessMediaException.
        /// </summary>
        public HttpConnectionRequest TrySetAuthorizationHeader(HttpConnectionRequest request)
        {
            Parameter.Requires(ContainsCredentials(request.AuthenticationParameters.Credentials));
            IAuthorizationHeader authorizationHeader;
            try
            {
                authorizationHeader = authenticationService.TryGenerateAuthorizationHeader(
                    request.ResourceHost,
                    HttpMethodConverter.ToText(request.HttpRequest.Method),
                    request.HttpRequest.Uri,
                    request.AuthenticationParameters.Credentials,
                    request.AuthenticationParameters.AllowBasic);
            }
            catch (AuthenticationException ex)
            {
                throw new UnauthorizedAccessMediaException(FormattableString.Invariant($"Cannot use authentication challenge from {request.ResourceHost.Address}."), ex);
            }

            var httpRequestHeaders = new HttpRequestHeaders();

            if (authorizationHeader != null)
            {
                httpRequestHeaders.Authorization = authorizationHeader.ToText();
            }

            return new HttpConnectionRequest(
                request.HttpRequest.AppendHeaders(httpRequestHeaders),
                request.ResourceHost,
                request.AuthenticationParameters,
                request.ConnectionAddress,
                request.InterfaceId,
                request.UseCarelessMode);
        }

        /// <summary>
        /// Additional headers are added first, so User-Agent and Connection defaults are filled in
        /// only when the caller did not supply them.
        /// </summary>
        private static HttpRequestHeaders CreateHttpRequestHeaders(HttpConnectionParameters parameters)
        {
            var httpRequestHeaders = new HttpRequestHeaders();

            IEnumerable<KeyValuePair<string, string>> additionalHeaders = parameters.AdditionalHeaders.ToDictionary();
            foreach (KeyValuePair<string, string> keyValuePair in additionalHeaders)
            {
                httpRequestHeaders.Add(keyValuePair.Key, keyValuePair.Value);
            }

            SetUserAgentHeader(httpRequestHeaders);

            if (parameters.HttpVersion == Protocols.Http.HttpVersion.Version1Dot1)
            {
                SetHttp1Dot1Headers(httpRequestHeaders, parameters);
            }

            return httpRequestHeaders;
        }

        private static void SetHttp1Dot1Headers(HttpRequestHeaders headers, HttpConnectionParameters parameters)
        {
            Uri uri = parameters.Uri;
            // Port 80 is left out of Host. Any other port, even 443, is appended, for example
            // "cam:8443".
            headers.Host = uri.Port == 80 ? uri.Host : uri.Host + ":" + uri.Port;
            if (string.IsNullOrEmpty(headers.Connection))
            {
                // Defaults to closing the connection after the exchange unless the caller asked
                // for another Connection value.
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
            var uriBuilder = new UriBuilder(uri) { Scheme = Uri.UriSchemeHttp };
            Uri requestUri = uriBuilder.Uri;
            return useHttpProxy ? requestUri : new Uri(requestUri.PathAndQuery, UriKind.Relative);
        }

        private static bool ContainsCredentials(NetworkCredential credentials)
        {
            return (credentials != null &&
                    !string.IsNullOrEmpty(credentials.UserName) &&
                    !string.IsNullOrEmpty(credentials.Password));
        }
        #endregion
    }
}
