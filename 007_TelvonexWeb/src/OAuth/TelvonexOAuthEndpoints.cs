namespace Telvonex.Web.OAuth
{
    using Telvonex.Web.WebService;
    using System;


    /// <summary>
    /// Endpoints for the OAuth-signing procedure with the Telvonex-Server.
    /// </summary>
    public static class TelvonexOAuthEndpoints
    {
        /// <summary>
        /// Endpoint for obtaining temporary credentials.
        /// </summary>
        public static readonly Uri TemporaryCredentialsEndpoint = TelvonexEndpoints.TemporaryCredentialsEndpoint;

        /// <summary>
        /// Endpoint for authorizing temporary credentials.
        /// </summary>
        public static readonly Uri AuthorizeEndpoint = TelvonexEndpoints.AuthorizeEndpoint;

        /// <summary>
        /// Endpoint for obtaining token credentials.
        /// </summary>
        public static readonly Uri TokenCredentialsEndpoint = TelvonexEndpoints.TokenCredentialsEndpoint;
    }
}
