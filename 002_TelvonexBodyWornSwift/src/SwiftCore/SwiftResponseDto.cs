using System.Collections.Generic;
using System.Net;

namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    /// <summary>
    /// Response message
    /// </summary>
    public class SwiftResponseDto : Swift.SwiftInterfaces.ISwiftResponseDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SwiftResponseDto"/> class.
        /// </summary>
        public SwiftResponseDto()
        {
            // A default response is a 200 OK with an empty message.
            Message = "";
            HttpStatusCode = HttpStatusCode.OK;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SwiftResponseDto"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="statusCode">The status code.</param>
        public SwiftResponseDto(string message, HttpStatusCode statusCode)
        {
            Message = message;
            HttpStatusCode = statusCode;
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public object Data { get; set; }
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; set; }
        /// <summary>
        /// Gets or sets the HTTP status code.
        /// </summary>
        /// <value>
        /// The HTTP status code.
        /// </value>
        public HttpStatusCode HttpStatusCode { get; set; }
        /// <summary>
        /// Optional header name and value to add to the response; null when none is needed.
        /// </summary>
        public KeyValuePair<string, string>? RetryAfterHeader { get; set; }
    }
}
