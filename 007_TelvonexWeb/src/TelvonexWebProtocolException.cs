/*
 * Base for protocol-level failures, such as a sign-in response that lacks a token or secret;
 * NotFoundException derives from it.
 */
using System;
using System.Reflection;

namespace Telvonex.Web
{
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class TelvonexWebProtocolException : TelvonexWebException
    {
        public TelvonexWebProtocolException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
