/*
 * Exception that carries a RaidErrorCode, passing the code, an optional message and an optional
 * inner exception straight to the generic BranenorErrorCodeException base.
 */
namespace IxtaLin.RaidManagement
{
    using System;
    using System.Reflection;

    [Obfuscation(Exclude = true)]
    public class BranenorRaidErrorCodeException : BranenorErrorCodeException<RaidErrorCode>
    {
        public BranenorRaidErrorCodeException(
            RaidErrorCode errorCode,
            string errorMessage = null,
            Exception innerException = null)
            : base(errorCode, errorMessage, innerException)
        {
        }
    }
}
