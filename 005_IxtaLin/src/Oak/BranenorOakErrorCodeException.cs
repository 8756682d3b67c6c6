/*
 * Exception that carries an OakErrorCode along with an optional message and inner exception. Its
 * constructor is internal, so only this assembly creates it.
 */
namespace IxtaLin.Oak
{
    using System;
    using System.Reflection;

    /// <summary>Exposes the errors in OAK error codes.</summary>
    [Obfuscation(Exclude = true)]
    public class BranenorOakErrorCodeException
        : BranenorErrorCodeException<OakErrorCode>
    {
        internal BranenorOakErrorCodeException(OakErrorCode errorCode, string errorMessage = null, Exception innerException = null)
            : base(errorCode, errorMessage, innerException)
        {
        }
    }
}
