/*
 * Exception type for media streaming errors, with constructors taking a message, an inner
 * exception, or a composite format string with arguments.
 */
using System;

namespace Telvonex.MediaStreaming
{
    public class MediaException : Exception
    {
        public MediaException()
        {
        }
        public MediaException(string message) : base(message)
        {
        }

        public MediaException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The format string is expanded with the invariant culture, so numbers in the message do
        /// not depend on the current thread's culture.
        /// </summary>
        public MediaException(Exception innerException, string format, params object[] args) : base(string.Format(global::System.Globalization.CultureInfo.InvariantCulture, format, args), innerException)
        {
        }

        protected MediaException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public MediaException(string format, params object[] args) : base(string.Format(global::System.Globalization.CultureInfo.InvariantCulture, format, args))
        {
        }
    }
}
