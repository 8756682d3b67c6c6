/*
 * Exception carrying a remote service error code. It adds nothing to its base, and its internal
 * constructor limits creation to this assembly.
 */
using System;
using System.Reflection;

namespace IxtaLin.RemoteService
{
    [Obfuscation(Exclude = true)]
    public class BranenorRemoteServiceErrorCodeException : BranenorErrorCodeException<RemoteServiceErrorCode>
    {
        internal BranenorRemoteServiceErrorCodeException(RemoteServiceErrorCode errorCode, string errorMessage = null, Exception innerException = null) : base(errorCode, errorMessage, innerException) {}
    }
}
