/*
 * Turns a TURN error response into an exception. A 401 or 438 error becomes an
 * UnauthorizedException carrying the response's nonce and realm, and any other error becomes a
 * TurnCommunicationException that names the first error.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    internal static class TurnErrorHandler
    {
        #region Fields

        private const int UnauthorizedErrorCode = 401;
        private const int StaleNonceErrorCode = 438;

        #endregion

        #region Methods

        /// <summary>
        /// Never returns normally, because every path ends in a throw. GetErrorAttributes can
        /// itself throw first if an error attribute is malformed.
        /// </summary>
        internal static void HandleErrors(TurnResponse turnResponse)
        {
            IReadOnlyList<StunError> errorAttributes = turnResponse.GetErrorAttributes();
            if (errorAttributes.Any())
            {
                ParseErrors(turnResponse, errorAttributes);
            }
            // Reached only when the response has no error attribute, because ParseErrors throws on
            // every path.
            throw new TurnCommunicationException("No error attribute in error message");
        }

        private static void ParseErrors(TurnResponse turnResponse, IReadOnlyList<StunError> errors)
        {
            // A 401 or a 438 (stale nonce) takes priority over any other error attribute, whatever
            // its position in the list.
            StunError unauthotizedError = errors.FirstOrDefault(x => x.ErrorCode == UnauthorizedErrorCode || x.ErrorCode == StaleNonceErrorCode);

            if (unauthotizedError != null)
            {
                // Only the first nonce attribute and the first realm attribute are used. If either
                // is missing, the 401 or 438 is reported as a plain communication failure.
                StunAttribute nonce = turnResponse.Attributes.FirstOrDefault(x => x.AttributeType == StunAttributeType.Nonce);
                StunAttribute realm = turnResponse.Attributes.FirstOrDefault(x => x.AttributeType == StunAttributeType.Realm);

                if (nonce == null || realm == null)
                {
                    throw new TurnCommunicationException("No nonce or realm attribute in Unauthorized error.");
                }

                throw new UnauthorizedException(
                    new TurnCommunicationErrorData(nonce.Value, realm.Value),
                    unauthotizedError.ErrorReason);
            }

            // Reports the first error in list order, so codes 420 and then 500 produce "An error
            // occured. 420: " followed by the 420 reason.
            throw new TurnCommunicationException(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "An error occured. {0}: {1}",
                    errors.First().ErrorCode,
                    errors.First().ErrorReason));
        }

        #endregion
    }
}
