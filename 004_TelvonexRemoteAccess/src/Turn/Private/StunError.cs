/*
 * Holds a STUN error as a numeric code and reason text, checking both when created.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.RemoteAccess.Turn.Private
{
    /// <summary>
    /// Represents an STUN error.
    /// See https://tools.ietf.org/html/rfc5389#section-15.6.
    /// </summary>
    internal class StunError
    {
        public StunError(int errorCode, string errorReason)
        {
            // Codes below 300 or above 699 are rejected, so 300 and 699 themselves are accepted.
            Parameter.Requires(errorCode >= 300 && errorCode <= 699, "error code outside bounds");
            Parameter.RequiresNotNull(errorReason);

            ErrorCode = errorCode;
            ErrorReason = errorReason;
        }

        public int ErrorCode { get; private set; }
        public string ErrorReason { get; private set; }
    }
}
