/*
 * Remote-access exception for stream errors and base of RemoteAccessEndOfStreamException. Because
 * it derives from RemoteAccessException, WriteAsync in the protocol service turns it into a false
 * result.
 */
namespace Telvonex.RemoteAccess.Net
{
    using System;
    using System.Reflection;
    using System.Runtime.Serialization;

    [Serializable]
    [Obfuscation(Exclude = true)]
    internal class RemoteAccessStreamException : RemoteAccessException
    {
        public RemoteAccessStreamException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }

        protected RemoteAccessStreamException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
