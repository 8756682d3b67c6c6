/*
 * Root of this library's web exceptions: every other exception type shown here derives from it,
 * directly or through NoContactWebException or TelvonexWebProtocolException.
 */
using System;
using System.Reflection;

namespace Telvonex.Web
{
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class TelvonexWebException : Exception
    {
        public TelvonexWebException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
