namespace Telvonex.MediaStreaming.BranenorAudio
{
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.HttpConnections;
    using System;

    /// <summary>
    /// The secure connection behavior (HTTPS).
    /// </summary>
    public class SecureConnectionBehavior : ConnectionBehavior
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecureConnectionBehavior"/> class.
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
        /// <param name="keepConnectionTimeout">The keep alive timeout.</param>
        /// <param name="userAgent">
        /// The user-agent which is sent to the server.
        /// </param>
        public SecureConnectionBehavior(AuthenticationParameters authenticationParameters, string address, ushort port = 443, string interfaceId = null, TimeSpan? responseTimeout = null, TimeSpan? connectTimeout = null, TimeSpan? keepConnectionTimeout = null, string userAgent = null)
            : base(authenticationParameters, address, port, interfaceId, responseTimeout, connectTimeout, keepConnectionTimeout, userAgent)
        {
            // HTTPS needs a certificate validation callback. This fails at construction time
            // instead of when DataChannelService connects.
            Parameter.RequiresNotNull(authenticationParameters.RemoteCertificateValidationCallback);
        }

        /// <summary>
        /// Builds the URI.
        /// </summary>
        /// <returns>
        /// The <see cref="Uri"/>.
        /// </returns>
        protected override Uri BuildUri()
        {
            // The scheme is HTTPS, and the port defaults to 443 in this subclass. No proxy address
            // is passed on to the base constructor, so it stays null.
            var builder = new UriBuilder(Uri.UriSchemeHttps, this.Address, this.Port, TransmitCgiPath);
            return builder.Uri;
        }
    }
}
