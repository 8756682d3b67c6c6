using System;
using System.Reflection;

namespace IxtaLin
{
    /// <summary>
    /// Base class for Branenor library exceptions.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class BranenorException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the BranenorException class.
        /// 
        /// Obfuscation is disabled to allow correct exception type to be thrown on iOS.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public BranenorException(string message = null, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
