using System;
using System.Reflection;

namespace Telvonex.Web
{
    /// <summary>
    /// A <see cref="ServerErrorException"/> suggests that the intended uri has detected some unknown failure.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class ServerErrorException : TelvonexWebException
    {
        /// <summary>
        /// Not marked Serializable, unlike the other exceptions in this library.
        /// </summary>
        public ServerErrorException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Holds the raw response body the server sent with the failure, when one was read.
        /// </summary>
        public string ErrorMessageBody { get; set; }
    }
}
