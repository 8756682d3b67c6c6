/*
 * Result of an authentication call: message, HTTP status, returned credentials and manifest text.
 * RetryAfterHeader is a nullable header pair, so null means no pair is held.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    using System.Collections.Generic;
    using System.Net;

    using Telvonex.BodyWorn.Swift.SwiftInterfaces;

    public class SwiftAuthenticationResponseDto : ISwiftAuthenticationResponse
    {
        public string Message { get; set; }

        public HttpStatusCode HttpStatusCode { get; set; }

        public ISwiftAuthenticationDto AuthenticationResponse { get; set; }

        public string Manifest { get; set; }

        public KeyValuePair<string, string>? RetryAfterHeader { get; set; }
    }
}
