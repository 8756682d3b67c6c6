/*
 * Exception carrying a DiskErrorCode; it hands the code, optional message and optional inner
 * exception straight to the generic error-code base.
 */
using System;
using System.Reflection;

namespace IxtaLin.Disks
{
    [Obfuscation(Exclude = true)]
    public class BranenorDiskErrorCodeException : BranenorErrorCodeException<DiskErrorCode>
    {
        public BranenorDiskErrorCodeException(DiskErrorCode errorCode, string errorMessage = null,
            Exception innerException = null)
            : base(errorCode, errorMessage, innerException)
        {
        }
    }
}
