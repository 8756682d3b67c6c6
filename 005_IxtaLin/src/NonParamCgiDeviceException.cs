using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin
{
    /// <summary>
    /// Thrown when a request to a non-param.cgi Telvonex device failed.
    /// </summary>   
    [ExcludeFromCodeCoverage]
    [Obfuscation(Exclude = true)]
    public class NonParamCgiDeviceException : BranenorException
    {
        public string RedirectedTo { get; }
        /// <summary>
        /// RedirectedTo keeps where the device pointed the request, or null when no redirect was
        /// seen.
        /// </summary>
        public NonParamCgiDeviceException(string message = null, string redirectedTo = null, System.Exception innerException = null) : base(message, innerException)
        {
            RedirectedTo = redirectedTo;
        }
    }
}
