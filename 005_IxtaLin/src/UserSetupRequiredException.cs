using System;
using System.Reflection;

namespace IxtaLin
{
    /// <summary>
    /// This exception is thrown if no user exists in the camera.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class UserSetupRequiredException : BranenorException
    {
        /// <summary>
        /// Initializes a new instance of the UserSetupRequiredException class.
        ///
        /// Obfuscation is disabled to allow correct exception type to be thrown on iOS.
        /// </summary>
        /// <param name="errorMessage">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public UserSetupRequiredException(string errorMessage = null, Exception innerException = null,
            string serialNumber = null) : base(errorMessage, innerException)
        {
            // The serial number may be null when the caller does not supply one.
            SerialNumber = serialNumber;
        }

        /// <summary>
        /// Gets the camera serial number.
        /// </summary>
        public string SerialNumber { get; private set; }
    }
}
