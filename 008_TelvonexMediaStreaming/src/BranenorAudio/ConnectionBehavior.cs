namespace Telvonex.MediaStreaming.BranenorAudio
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.HttpConnections;
    using Telvonex.MediaStreaming.Protocols.Http;

    /// <summary>
    /// The connection behavior.
    /// </summary>
    public class ConnectionBehavior
    {
        /// <summary>
        /// The path to the transmit.cgi.
        /// </summary>
        protected const string TransmitCgiPath = "telvonex-cgi/audio/transmit.cgi";

        /// <summary>
        /// The default response timeout is short, at 100 ms, and applies when the caller passes
        /// null.
        /// </summary>
        private static readonly TimeSpan DefaultResponseTimeout = TimeSpan.FromMilliseconds(100);
        private static readonly TimeSpan DefaultConnectTimeout = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan DefaultKeepConnectionTimeout = TimeSpan.FromSeconds(4);

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionBehavior"/> class.
        /// </summary>
        /// <param name="authenticationParameters">The authentication parameters.</param>
        /// <param name="address">
        /// The device's address.
        /// </param>
        /// <param name="port">
        /// The device's port.
        /// </param>
        /// <param name="interfaceId">
        /// The interface identifier.
        /// </param>
        /// <param name="responseTimeout">
        /// The response timeout.
        /// </param>
        /// <param name="connectTimeout">
        /// The connect timeout.
        /// </param>
        /// <param name="userAgent">
        /// The user-agent which is sent to the server.
        /// </param>
        /// <param name="proxyAddress">
        /// The HTTP proxy address.
        /// </param>
        public ConnectionBehavior(AuthenticationParameters authenticationParameters, string address, ushort port = 80, string interfaceId = null, TimeSpan? responseTimeout = null, TimeSpan? connectTimeout = null, TimeSpan? keepConnectionTimeout = null, string userAgent = null, string proxyAddress = null)
        {
            // Only the address is validated. Null authentication parameters are passed through
            // here, and HttpConnectionParameters later replaces them with an instance that has no
            // credentials.
            Parameter.RequiresNotNullOrWhiteSpace(address);

            this.AuthenticationParameters = authenticationParameters;
            this.Address = address;
            this.Port = port;
            this.InterfaceId = interfaceId;

            if (responseTimeout == null)
            {
                responseTimeout = DefaultResponseTimeout;
            }

            if (connectTimeout == null)
            {
                connectTimeout = DefaultConnectTimeout;
            }

            if (keepConnectionTimeout == null)
            {
                keepConnectionTimeout = DefaultKeepConnectionTimeout;
            }

            this.ResponseTimeout = responseTimeout.Value;
            this.ConnectTimeout = connectTimeout.Value;
            this.KeepConnectionTimeout = keepConnectionTimeout.Value;
            this.UserAgent = userAgent;
            this.ProxyAddress = proxyAddress;
        }

        /// <summary>
        /// Gets the device's address.
        /// </summary>
        internal string Address { get; private set; }

        /// <summary>
        /// Gets the device's port.
        /// </summary>
        internal ushort Port { get; private set; }

        /// <summary>
        /// Gets the interface identifier.
        /// </summary>
        internal string InterfaceId { get; private set; }

        /// <summary>
        /// Gets the response timeout.
        /// </summary>
        internal TimeSpan ResponseTimeout { get; private set; }

        /// <summary>
        /// Gets the connect timeout.
        /// </summary>
        internal TimeSpan ConnectTimeout { get; private set; }

        /// <summary>
        /// Gets the keep connection timeout.
        /// </summary>
        internal TimeSpan KeepConnectionTimeout { get; private set; }

        /// <summary>
        /// Gets the user-agent which is sent to the server.
        /// </summary>
        internal string UserAgent { get; private set; }

        /// <summary>
        /// Gets the authentication parameters.
        /// </summary>
        internal AuthenticationParameters AuthenticationParameters { get; }

        /// <summary>
        /// Gets the HTTP proxy address.
        /// </summary>
        internal string ProxyAddress { get; private set; }

        /// <summary>
        /// Gets the connection parameters.
        /// </summary>
        /// <returns>
        /// The <see cref="HttpConnectionParameters"/>.
        /// </returns>
        internal HttpConnectionParameters GetConnectionParameters()
        {
            // BuildUri is virtual, so the scheme comes from the subclass: HTTP here and HTTPS in
            // SecureConnectionBehavior.
            var uri = this.BuildUri();

            return this.GetConnectionParameters(uri);
        }

        /// <summary>
        /// Builds the URI.
        /// </summary>
        /// <returns>
        /// The <see cref="Uri"/>.
        /// </returns>
        protected virtual Uri BuildUri()
        {
            var builder = new UriBuilder(Uri.UriSchemeHttp, this.Address, this.Port, TransmitCgiPath);
            return builder.Uri;
        }

        private HttpConnectionParameters GetConnectionParameters(Uri uri)
        {
            var headers = this.GetAdditionalHeaders();

            // Audio is sent with POST over HTTP/1.1, and the body is null because the audio data
            // is not part of these parameters.
            return new HttpConnectionParameters(HttpMethod.Post, uri, null, headers, HttpVersion.Version1Dot1, this.AuthenticationParameters, this.InterfaceId, false, this.ProxyAddress);
        }

        private HttpRequestHeaders GetAdditionalHeaders()
        {
            // Connection is set to Keep-Alive here, so ConnectionRequestService keeps it instead
            // of defaulting to "close". A null UserAgent is later replaced with the library
            // default.
            var headers = new HttpRequestHeaders
                {
                    ContentType = "audio/telvonex-mulaw-128",
                    Connection = "Keep-Alive",
                    CacheControl = "no-cache",
                    UserAgent = this.UserAgent
                };

            // With Expect: 100-continue, the server can answer, for example with an authentication
            // challenge, before the audio body is sent.
            headers.Add("Expect", "100-continue");

            return headers;
        }
    }
}
