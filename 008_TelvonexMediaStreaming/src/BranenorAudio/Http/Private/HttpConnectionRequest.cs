/*
 * Holds an HTTP request together with what is needed to open and authenticate its connection. That
 * means the target's resource host, the authentication parameters, the address actually dialled
 * (proxy or target), the network interface id and the careless-parsing flag.
 */
namespace Telvonex.MediaStreaming.BranenorAudio.Http.Private
{
    #region --- Using ---

    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Protocols.Http;
    using Telvonex.MediaStreaming.Protocols.HttpAuthentication;

    #endregion

    internal class HttpConnectionRequest
    {
        #region --- Properties ---

        public HttpConnectionRequest(
            HttpRequest httpRequest,
            ResourceHost resourceHost,
            AuthenticationParameters authenticationParameters,
            Uri connectionAddress,
            string interfaceId,
            bool useCarelessMode)
        {
            AuthenticationParameters = authenticationParameters;
            HttpRequest = httpRequest;
            ResourceHost = resourceHost;
            ConnectionAddress = connectionAddress;
            InterfaceId = interfaceId;
            UseCarelessMode = useCarelessMode;
        }

        /// <summary>
        /// All values are set only in the constructor; adding an Authorization header builds a new
        /// instance rather than changing this one.
        /// </summary>
        public HttpRequest HttpRequest { get; private set; }
        public ResourceHost ResourceHost { get; private set; }
        public Uri ConnectionAddress { get; private set; }
        public string InterfaceId { get; }
        public bool UseCarelessMode { get; private set; }
        public AuthenticationParameters AuthenticationParameters { get; private set; }
        #endregion
    }
}
