using System;
using System.Net;
using System.Reflection;

namespace IxtaLin
{
    /// <summary>
    /// The exception that is thrown when any protocol response status code is unexpected.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class BranenorProtocolWithStatusCodeException : BranenorProtocolException
    {
        /// <summary>
        /// Initializes a new instance of the BranenorProtocolWithStatusCodeException class with a specified error message and
        /// a HTTP status code.
        /// 
        /// Obfuscation is disabled to allow correct exception type to be thrown on iOS.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        /// <param name="statusCode">The HTTP status code.</param>
        public BranenorProtocolWithStatusCodeException(string message, Exception innerException, HttpStatusCode statusCode)
            : base(message, innerException)
        {
            // This keeps the HTTP status so callers can branch on it without parsing the message.
            StatusCode = statusCode;
        }

        /// <summary>
        /// Gets the status code.
        /// </summary>
        public HttpStatusCode StatusCode { get; }
    }
}
