using System;
using System.Reflection;

namespace Telvonex.Web
{
    /// <summary>
    /// An <see cref="HttpTimeoutException"/> suggests that the operation timed out.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class HttpTimeoutException : NoContactWebException
    {
        /// <summary>
        /// Derives from NoContactWebException, so a catch for lost contact also catches timeouts.
        /// </summary>
        public HttpTimeoutException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
