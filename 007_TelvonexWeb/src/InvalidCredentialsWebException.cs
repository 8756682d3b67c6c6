/*
 * Defines an exception type that derives directly from TelvonexWebException; both constructor
 * arguments default to null and pass unchanged to the base.
 */
using System;
using System.Reflection;

namespace Telvonex.Web
{
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class InvalidCredentialsWebException : TelvonexWebException
    {
        public InvalidCredentialsWebException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
