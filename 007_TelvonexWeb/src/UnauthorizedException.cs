using System;
using System.Reflection;

namespace Telvonex.Web
{
    /// <summary>
    /// An <see cref="UnauthorizedException"/> suggests that the request to the intended uri is unauthorized.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class UnauthorizedException : TelvonexWebException
    {
        /// <summary>
        /// Signals a rejected or missing authorization on an otherwise reachable server.
        /// </summary>
        public UnauthorizedException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
