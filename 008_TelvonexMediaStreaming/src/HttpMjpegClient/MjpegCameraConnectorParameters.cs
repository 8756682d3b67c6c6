/*
 * Immutable bundle of the settings a MjpegCameraConnector is built from; the constructor stores
 * each argument unchanged and each property returns the stored value.
 */
using System;
using System.Net;
using System.Net.Security;

namespace Telvonex.MediaStreaming.HttpMjpegClient
{
    /// <summary>
    /// Represents all the settings for the http web request. This can be replaced once IElement and
    /// all filters are replaced.
    /// </summary>
    public class MjpegCameraConnectorParameters
    {
        private readonly Uri url;
        private readonly NetworkCredential credentials;
        private readonly string interfaceId;
        /// <summary>
        /// Used only for hosts that are not link-local, and only when ProxyAddressParser accepts
        /// it.
        /// </summary>
        private readonly string proxyAddress;
        /// <summary>
        /// Limits how long the connector's Start may take to create its client and receive response
        /// headers.
        /// </summary>
        private readonly TimeSpan connectTimeout;
        /// <summary>
        /// Assigned to the connector's HttpClient.Timeout.
        /// </summary>
        private readonly TimeSpan keepConnectionTimeout;
        private readonly string userAgentName;
        /// <summary>
        /// When false, the connector offers the credentials for Digest only.
        /// </summary>
        private readonly bool allowBasicAuthentication;
        /// <summary>
        /// Null keeps the default TLS certificate validation.
        /// </summary>
        private readonly RemoteCertificateValidationCallback remoteCertificateValidationCallback;

        /// <summary>
        /// Defaults are Basic authentication allowed, no interface id, no proxy and no certificate
        /// callback. Nothing is validated here; a null url only fails later, when the connector
        /// reads its Host.
        /// </summary>
        public MjpegCameraConnectorParameters(Uri url,
                                              NetworkCredential credentials,
                                              TimeSpan connectTimeout,
                                              TimeSpan keepConnectionTimeout,
                                              string userAgentName,
                                              bool allowBasicAuthentication = true,
                                              string interfaceId = null,
                                              string proxyAddress = null,
                                              RemoteCertificateValidationCallback remoteCertificateValidationCallback = null)
        {
            this.url = url;
            this.credentials = credentials;
            this.interfaceId = interfaceId;
            this.proxyAddress = proxyAddress;
            this.connectTimeout = connectTimeout;
            this.keepConnectionTimeout = keepConnectionTimeout;
            this.userAgentName = userAgentName;
            this.allowBasicAuthentication = allowBasicAuthentication;
            this.remoteCertificateValidationCallback = remoteCertificateValidationCallback;
        }

        public Uri Url => url;

        public NetworkCredential Credentials => credentials;

        public string InterfaceId => interfaceId;

        public TimeSpan ConnectTimeout => connectTimeout;

        public TimeSpan KeepConnectionTimeout => keepConnectionTimeout;

        public string UserAgentName => userAgentName;

        public bool AllowBasicAuthentication => allowBasicAuthentication;

        public string ProxyAddress => proxyAddress;
        public RemoteCertificateValidationCallback RemoteCertificateValidationCallback => remoteCertificateValidationCallback;
    }
}
