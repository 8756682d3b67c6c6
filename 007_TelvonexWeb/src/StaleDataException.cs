/*
 * Defines an exception type that derives directly from TelvonexWebException; message and inner
 * exception default to null and go unchanged to the base.
 */
using System;
using System.Reflection;

namespace Telvonex.Web
{
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class StaleDataException : TelvonexWebException
    {
        public StaleDataException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
