/*
 * Stream exception for reaching the end of a stream, derived from RemoteAccessStreamException so
 * handlers for stream or general remote-access errors also catch it. The protected constructor
 * supports deserialization.
 */
namespace Telvonex.RemoteAccess.Net
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class RemoteAccessEndOfStreamException : RemoteAccessStreamException
    {
        public RemoteAccessEndOfStreamException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }

        protected RemoteAccessEndOfStreamException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
