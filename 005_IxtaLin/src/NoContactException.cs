using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace IxtaLin
{
    /// <summary>
    /// Thrown when there is no connection to the device.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Obfuscation(Exclude = true)]
    public class NoContactException : BranenorException
    {
        /// <summary>
        /// Base for timeout, trust, and DNS failures, letting one catch cover every no-contact
        /// cause.
        /// </summary>
        public NoContactException(string message = null, System.Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
