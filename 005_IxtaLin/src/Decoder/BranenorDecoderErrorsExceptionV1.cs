using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxtaLin.Decoder
{
    /// <summary>
    /// The exception type thrown by <see cref="BranenorSinkV1"/> when an unhandled error occurs related to <see cref="DecoderErrorDataV1"/>, where the device will revert to the
    /// previous state if the error is sent as a response from the <see cref="BranenorSinkV1.SetViewAsync(Common.Logging.ILog, Properties.View, Properties.DecoderPane[], System.Threading.CancellationToken)"/>
    /// method.
    /// </summary>
    public class BranenorDecoderErrorsExceptionV1 : BranenorException
    {
        /// <summary>
        /// The list is kept by reference with no null check, so Errors exposes exactly what the
        /// caller passed, including null.
        /// </summary>
        public BranenorDecoderErrorsExceptionV1(IReadOnlyList<DecoderErrorDataV1> errors, string message = null, Exception innerException = null)
            : base(message, innerException)
        {
            Errors = errors;
        }

        public IReadOnlyList<DecoderErrorDataV1> Errors { get; }
    }
}
