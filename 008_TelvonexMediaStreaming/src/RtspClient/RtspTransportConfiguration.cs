using System;
using System.Collections.Generic;
using System.Net.Security;

using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.RtspClient
{
    /// <summary>
    /// Rtsp transport configuration class with all the required settings to establish
    /// a connection to an Telvonex video server.
    /// </summary>
    internal class RtspTransportConfiguration
    {
        public RtspTransportConfiguration(
            Uri transportUrl,
            TimeSpan connectTimeout,
            TimeSpan keepConnectionTimeout,
            RemoteCertificateValidationCallback remoteCertificateValidationCallback = null,
            IReadOnlyDictionary<string, string> additionalHeaders = null,
            int httpPostContentLength = 32767,
            string proxyAddress = null)
        {
            // HTTPS transport requires a certificate validation callback. Plain HTTP and other
            // schemes may pass null.
            if (transportUrl.Scheme == Uri.UriSchemeHttps)
            {
                Parameter.Requires(remoteCertificateValidationCallback != null, "When using HTTPS as transport protocol, a certificate validation callback must be provided.");
            }

            TransportUrl = transportUrl;
            ConnectTimeout = connectTimeout;
            KeepConnectionTimeout = keepConnectionTimeout;
            RemoteCertificateValidationCallback = remoteCertificateValidationCallback;
            // Never null after construction, so callers can enumerate headers without a check.
            AdditionalHeaders = additionalHeaders ?? new Dictionary<string, string>();
            // Defaults to 32767 bytes when not given.
            HttpPostContentLength = httpPostContentLength;
            ProxyAddress = proxyAddress;
        }

        public string ProxyAddress { get; }

        public Uri TransportUrl { get; }

        public TimeSpan ConnectTimeout { get; }

        public TimeSpan KeepConnectionTimeout { get; }

        public RemoteCertificateValidationCallback RemoteCertificateValidationCallback { get; }

        /// <summary>
        /// Additional headers for the RTSP / HTTP negotiation.
        /// </summary>
        public IReadOnlyDictionary<string, string> AdditionalHeaders { get; }

        /// <summary>
        /// Gets the Httppost content length to use for cameras emulating use of RTSP.
        /// </summary>
        public int HttpPostContentLength { get; }
    }
}
