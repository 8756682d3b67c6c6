/*
 * Raised when a received packet breaks the protocol, such as an unexpected operation, payload
 * length or address family. As a RemoteAccessException, it is also caught by handlers for that
 * base type.
 */
namespace Telvonex.RemoteAccess.Net
{
    using System;
    using System.Reflection;
    using System.Runtime.Serialization;

    [Serializable]
    [Obfuscation(Exclude = true)]
    internal class RemoteAccessProtocolException : RemoteAccessException
    {
        public RemoteAccessProtocolException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }

        protected RemoteAccessProtocolException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
