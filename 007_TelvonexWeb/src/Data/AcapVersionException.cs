using System;
using System.Reflection;
using Telvonex.Web;


namespace Telvonex.Web.Data
{
    /// <summary>
    /// Raised for ACAP version problems; serializable so it can cross serialization boundaries as a
    /// TelvonexWebException.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class AcapVersionException : TelvonexWebException
    {
        public AcapVersionException(string? message = null, Exception? innerException = null)
            : base(message, innerException)
        {
        }
    }
}
