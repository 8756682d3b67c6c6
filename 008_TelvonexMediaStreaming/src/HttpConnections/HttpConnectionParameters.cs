namespace Telvonex.MediaStreaming.HttpConnections
{
    using System;
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Protocols.Http;

    /// <summary>
    /// The Http connection parameters.
    /// </summary>
    public class HttpConnectionParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpConnectionParameters"/> class.
        /// </summary>
        /// <param name="method">The request method.</param>
        /// <param name="uri">The request uri.</param>
        /// <param name="body">The request body.</param>
        /// <param name="additionalHeaders">The optional additional headers to include in the request.</param>
        /// <param name="httpVersion">The HTTP version.</param>
        /// <param name="authenticationParameters">The authentication parameters.</param>
        /// <param name="interfaceId">The network interface identifier used to connect.</param>
        /// <param name="useCarelessMode">Don't validate the response entity body against the Content-Length (if included in the header).</param>
        /// <param name="proxyAddress">The HTTP proxy address.</param>
        public HttpConnectionParameters(HttpMethod method, Uri uri, IEnumerable<byte> body = null, HttpRequestHeaders additionalHeaders = null, HttpVersion httpVersion = HttpVersion.Version1Dot1, AuthenticationParameters authenticationParameters = null, string interfaceId = null, bool useCarelessMode = false, string proxyAddress = null)
        {
            // A relative URI is rejected because the scheme, host and port are read from it when
            // the request is built. A null uri throws a NullReferenceException here.
            Parameter.Requires(uri.IsAbsoluteUri, "The specified uri is not absolute.");

            this.Method = method;
            this.Uri = uri;
            this.Body = body;
            // Null headers and null authentication are replaced with empty instances, so consumers
            // never need to check these two properties for null.
            this.AdditionalHeaders = additionalHeaders ?? new HttpRequestHeaders();
            this.HttpVersion = httpVersion;
            this.AuthenticationParameters = authenticationParameters ?? new AuthenticationParameters(null);
            this.InterfaceId = interfaceId;
            this.UseCarelessMode = useCarelessMode;
            this.ProxyAddress = proxyAddress;
        }

        /// <summary>
        /// Gets the request method.
        /// </summary>
        public HttpMethod Method { get; private set; }

        /// <summary>
        /// Gets the request uri.
        /// </summary>
        public Uri Uri { get; private set; }

        /// <summary>
        /// Gets the request body.
        /// </summary>
        public IEnumerable<byte> Body { get; private set; }

        /// <summary>
        /// Gets the optional additional headers to include in the request.
        /// </summary>
        public HttpRequestHeaders AdditionalHeaders { get; private set; }

        /// <summary>
        /// Gets the HTTP version.
        /// </summary>
        public HttpVersion HttpVersion { get; private set; }
        
        /// <summary>
        /// Gets the authentication parameters.
        /// </summary>
        public AuthenticationParameters AuthenticationParameters { get; private set; }

        /// <summary>
        /// Gets the network interface identifier to wrap the connection.
        /// </summary>
        public string InterfaceId { get; private set; }

        /// <summary>
        /// Gets the value indicating whether the careless mode should be used.
        /// </summary>
        public bool UseCarelessMode { get; private set; }

        /// <summary>
        /// Gets the HTTP proxy address.
        /// </summary>
        public string ProxyAddress { get; private set; }
    }
}
