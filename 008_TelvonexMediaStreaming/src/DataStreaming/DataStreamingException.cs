/*
 * Declares a serializable exception with plain, wrapped and format-string constructors; the
 * format-string ones fill placeholders with the invariant culture before the text reaches
 * Exception.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Telvonex.MediaStreaming.DataStreaming
{
    [Serializable]
    public class DataStreamingException : Exception
    {
        public DataStreamingException() { }

        public DataStreamingException(string message)
            : base(message)
        {
        }

        public DataStreamingException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// A single string argument binds to the message overload instead, so only calls with extra
        /// arguments run string.Format; a placeholder index beyond args throws FormatException.
        /// </summary>
        public DataStreamingException(string message, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, message, args))
        {
        }

        public DataStreamingException(System.Exception innerException, string message, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, message, args), innerException)
        {
        }

        protected DataStreamingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
