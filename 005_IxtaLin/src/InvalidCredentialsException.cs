/*
 * Exception for credential failures that also carries a serial number, which stays null when the
 * caller does not pass one.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace IxtaLin
{
    /// <summary>
    /// Thrown when a request to Telvonex device failed.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Obfuscation(Exclude = true)]
    public class InvalidCredentialsException : BranenorException
    {
        public InvalidCredentialsException(string message = null, System.Exception innerException = null, string serialNumber = null) : base(message, innerException)
        {
            // Only the constructor sets SerialNumber; the private setter keeps it fixed
            // afterwards.
            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; private set; }
    }
}
