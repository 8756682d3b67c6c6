/*
 * A NoContactException subtype, so a timed-out request is handled like lost contact; both
 * constructor arguments default to null.
 */
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin
{
    [ExcludeFromCodeCoverage]
    [Obfuscation(Exclude = true)]
    public class HttpTimeoutException : NoContactException
    {
        public HttpTimeoutException(string message = null, System.Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
