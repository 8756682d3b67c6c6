/*
 * A NoContactException subtype, so code catching lost-contact failures also catches it; arguments
 * default to null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace IxtaLin
{
    [ExcludeFromCodeCoverage]
    [Obfuscation(Exclude = true)]
    public class NoTrustException : NoContactException
    {
        public NoTrustException(string message = null, System.Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
