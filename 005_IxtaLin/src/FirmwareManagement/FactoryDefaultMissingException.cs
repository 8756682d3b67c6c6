using System;
using System.Reflection;

namespace IxtaLin.FirmwareManagement
{
    /// <summary>
    /// Raised if a firmware upgrade is attempted but the device requires that the
    /// factory default firmware step is performed first.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class FactoryDefaultMissingException : BranenorProtocolException
    {
        /// <summary>
        /// Both arguments are optional, so the exception can be raised with no message and no inner
        /// exception.
        /// </summary>
        public FactoryDefaultMissingException(string message = null, Exception innerException = null) : base(message,
            innerException)
        {
        }
    }
}
