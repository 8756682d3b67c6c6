using System;
using System.Reflection;

namespace IxtaLin.Decoder
{
    /// <summary>
    /// Represents Branenor request-related errors and states for most of the Branenor requests.
    /// </summary>
    /// <remarks>
    /// Constructs an instance of this class with the corresponding <paramref name="errorCode"/>.
    /// </remarks>
    /// <param name="errorCode">Constant, which refers to the Branenor request exception error code.</param>
    /// <param name="errorMessage">Message, which describes the exception error.</param>
    /// <param name="innerException">Exception from base class.</param>
    [Obfuscation(Exclude = true)]
    public class BranenorDecoderErrorCodeException : BranenorErrorCodeException<DecoderErrorCode>
    {
        /// <summary>
        /// Adds nothing to the base type beyond fixing the code type to DecoderErrorCode. Message
        /// and inner exception stay null when omitted.
        /// </summary>
        public BranenorDecoderErrorCodeException(DecoderErrorCode errorCode, string errorMessage = null, Exception innerException = null)
            : base(errorCode, errorMessage, innerException)
        { }
    }
}
