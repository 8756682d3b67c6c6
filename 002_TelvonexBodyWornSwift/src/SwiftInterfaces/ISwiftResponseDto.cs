namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    using System;
    using System.Net;

    /// <summary>
    /// Translated response returned from Swift container service.
    /// Since this is not part of IDL, it have been implemented as an interface following the Swift SDK code without polluting the IDL base class
    /// </summary>
    public interface ISwiftResponseDto
    {
        /// <summary>
        /// Get or set message.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Get or set the HTTP Status Code.
        /// </summary>
        HttpStatusCode HttpStatusCode { get; set; }

        /// <summary>
        /// The retry after header.
        /// </summary>
        Nullable<System.Collections.Generic.KeyValuePair<string, string>> RetryAfterHeader { get; set; }
    }
}
