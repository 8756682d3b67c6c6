/*
 * Declares an internal serializable exception with plain, wrapped, format-string and serialization
 * constructors.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Telvonex.MediaStreaming.Protocols.Sdp
{
    [Serializable]
    internal class SdpException : MediaException
    {
        public SdpException() { }

        public SdpException(string message)
            : base(message)
        {
        }

        public SdpException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Reached only when extra arguments follow the format, since a lone string binds to the
        /// message overload; placeholders are filled with the invariant culture.
        /// </summary>
        public SdpException(string format, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, format, args))
        {
        }

        protected SdpException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
