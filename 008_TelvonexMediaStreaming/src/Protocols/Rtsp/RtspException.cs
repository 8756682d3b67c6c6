/*
 * Declares an internal serializable exception with wrapped, format-string and serialization
 * constructors.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    [Serializable]
    internal class RtspException : MediaException
    {
        public RtspException() { }

        public RtspException(string errorMessage, Exception inner)
            : base(errorMessage, inner)
        {
        }

        /// <summary>
        /// No single-string overload exists, so a lone message lands here and goes through
        /// string.Format; literal braces must be written as {{ and }}.
        /// </summary>
        public RtspException(string format, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, format, args))
        {
        }

        protected RtspException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
