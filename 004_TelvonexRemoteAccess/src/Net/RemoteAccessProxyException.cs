/*
 * Remote-access exception for proxy errors. Both message and inner exception default to null, and
 * the protected constructor restores an instance during deserialization of the [Serializable]
 * type.
 */
namespace Telvonex.RemoteAccess.Net
{
    using System;
    using System.Reflection;
    using System.Runtime.Serialization;

    [Serializable]
    [Obfuscation(Exclude = true)]
    internal class RemoteAccessProxyException : RemoteAccessException
    {
        public RemoteAccessProxyException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }

        protected RemoteAccessProxyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
