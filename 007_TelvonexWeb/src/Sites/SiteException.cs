/*
 * Exception for site operations that adds an integer error code to the message and inner
 * exception, both optional and passed to the base class.
 */
using System;
using System.Reflection;

namespace Telvonex.Web.Sites
{
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class SiteException : TelvonexWebException
    {
        private readonly int errorCode;

        public SiteException(int errorCode, string message = null, Exception innerException = null) : base(message, innerException)
        {
            this.errorCode = errorCode;
        }

        public int ErrorCode
        {
            get
            {
                return errorCode;
            }
        }
    }
}
