/*
 * A specialised InvalidCredentialsException, so catch blocks for credential failures also catch
 * it; all three constructor arguments pass straight to the base.
 */
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin
{
    [ExcludeFromCodeCoverage]
    [Obfuscation(Exclude = true)]
    public class DigestNotSupportedException : InvalidCredentialsException
    {
        public DigestNotSupportedException(string message = null, System.Exception innerException = null, string serialNumber = null) : base(message, innerException, serialNumber)
        {
        }
    }
}
