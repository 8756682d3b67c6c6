using System;
using System.Reflection;

namespace IxtaLin
{
    /// <summary>
    /// The exception that is thrown when a protocol error occurs, e.g. HTTP response 500.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class BranenorProtocolException : BranenorException
    {
        /// <summary>
        /// Initializes a new instance of the BranenorProtocolException class with a specified error message.
        /// 
        /// Obfuscation is disabled to allow correct exception type to be thrown on iOS.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public BranenorProtocolException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
