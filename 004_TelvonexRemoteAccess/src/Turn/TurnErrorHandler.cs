/*
 * Turns a TURN error response into an exception: HandleErrors passes the response's error
 * attributes to ParseErrors, which throws UnauthorizedException with the nonce and realm for a 401
 * or 438 error, and TurnCommunicationException otherwise. Every call ends in an exception.
 */
using System.Globalization;
using System.Linq;
using Telvonex.RemoteAccess.Turn.Private;

namespace Telvonex.RemoteAccess.Turn
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Helper methods for handle error responses from the turn server
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal static class TurnErrorHandler
	{
		private const int UnauthorizedErrorCode = 401;
		private const int StaleNonceErrorCode = 438;

		internal static void HandleErrors(TurnProtocolMessage turnResponse)
		{
			var errors = turnResponse.GetErrorAttributes();
			if (errors.Any())
			{
				ParseErrors(turnResponse, errors);
			}

			// Reached only when the response has no error attribute, because ParseErrors always
			// throws.
			throw new TurnCommunicationException("No error attribute in error message");
		}

		private static void ParseErrors(TurnProtocolMessage turnResponse, 	System.Collections.Generic.IReadOnlyList<StunError> errors)
		{
			var unauthorized = errors.FirstOrDefault(x => x.ErrorCode == UnauthorizedErrorCode || x.ErrorCode == StaleNonceErrorCode);
			if (unauthorized != null)
			{
				var nonce = turnResponse.Attributes.FirstOrDefault(x => x.AttributeType == StunAttributeType.Nonce);
				var realm = turnResponse.Attributes.FirstOrDefault(x => x.AttributeType == StunAttributeType.Realm);
				// Reauthentication needs both values, so if either is missing this is reported as
				// a plain communication error instead.
				if(nonce == null || realm == null)
				{
					throw new TurnCommunicationException("No nonce or realm attribute in Unauthorized error.");
				}
				var errorData = new TurnCommunicationErrorData(nonce.Value, realm.Value);
				throw new UnauthorizedException(errorData, unauthorized.ErrorReason);
			}

			
			// Only the first error is reported: errors 420 then 500 produce "420: reason".
			throw new TurnCommunicationException(string.Format(CultureInfo.InvariantCulture,
				"An error occured. {0}: {1}", errors.First().ErrorCode, errors.First().ErrorReason));
		}
	}
}
