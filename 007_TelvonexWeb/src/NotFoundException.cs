/*
 * An internal protocol-level exception that derives from TelvonexWebProtocolException; the
 * message-only constructor passes a null inner exception to the base.
 */
using System;
using System.Reflection;

namespace Telvonex.Web
{
    [Serializable]
    [Obfuscation(Exclude = true)]
    internal class NotFoundException : TelvonexWebProtocolException
    {
        public NotFoundException(string message)
            : base(message, null)
        {
        }

        public NotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
