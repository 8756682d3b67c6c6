using System;
using System.Reflection;

namespace Telvonex.Web
{
    /// <summary>
    /// A <see cref="NoContactWebException"/> suggests that the communication to the intended uri has failed.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class NoContactWebException : TelvonexWebException
    {
        /// <summary>
        /// Raised for connect and name resolution failures before any response exists, so no status
        /// code or body is available.
        /// </summary>
        public NoContactWebException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
