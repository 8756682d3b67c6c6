using System;
using System.Collections.Generic;
using System.Reflection;

namespace IxtaLin
{
    /// <summary>
    /// The exception that is thrown when setting one or multiple parameters and an error occurred.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class SetParametersException : BranenorProtocolException
    {
        /// <summary>
        /// Initializes a new instance of the SetParametersException class with a specified error message,
        /// inner exception and list of which parameters failed.
        ///
        /// Obfuscation is disabled to allow correct exception type to be thrown on iOS.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        /// <param name="failedParameters">List of parameter names that failed.</param>
        public SetParametersException(IList<string> failedParameters, string message = null,
            Exception innerException = null) : base(message, innerException)
        {
            // The list is stored as given, without a copy or a null check.
            FailedParameters = failedParameters;
        }

        /// <summary>
        /// Gets the list of parameter names that failed to be set.
        /// </summary>
        public IList<string> FailedParameters { get; private set; }
    }
}
