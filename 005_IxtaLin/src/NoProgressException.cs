using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace IxtaLin
{
    /// <summary>
    /// Thrown when a request to Telvonex device failed.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Obfuscation(Exclude = true)]
    public class NoProgressException : BranenorException
    {
        /// <summary>
        /// Thrown for a request that stopped advancing, separate from a lost connection.
        /// </summary>
        public NoProgressException(string message = null, System.Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
