/*
 * Holds an HTTP request together with the host, authentication parameters, connection address,
 * interface id and careless-mode flag it is sent with. The constructor sets every property, and
 * none can be changed from outside the class; InterfaceId is get-only and cannot be reassigned
 * even inside it.
 */
using System;
using Telvonex.MediaStreaming.Protocols.Http;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;

namespace Telvonex.MediaStreaming.HttpConnections.Private
{
    internal class HttpConnectionRequest
    {
        /// <summary>
        /// No argument is checked for null or validated; each is stored as given.
        /// </summary>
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

        public HttpRequest HttpRequest { get; private set; }
        public ResourceHost ResourceHost { get; private set; }
        public Uri ConnectionAddress { get; private set; }
        public string InterfaceId { get; }
        public bool UseCarelessMode { get; private set; }
        public AuthenticationParameters AuthenticationParameters { get; private set; }
    }
}
