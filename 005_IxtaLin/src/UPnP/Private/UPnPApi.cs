/*
 * Holds the UPnP CGI path, API version and method names that the client posts, and maps JSON CGI
 * error results to exceptions. ThrowIfError rejects a null result, returns when no error is
 * flagged, and otherwise converts the numeric error code to the private ErrorCode enum. It then
 * picks the exception type by the code's category, and values that match no named case fall
 * through to a generic BranenorException.
 */
using System;
using System.Globalization;
using Telvonex.Core.Logging;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.UPnP.Private
{
	internal class UPnPApi
	{
		internal const string CgiPath = "telvonex-cgi/upnp.cgi";
		internal const string ApiVersion = "1.1";

		internal const string GetUPnPInfoMethod = "getUPnPInfo";
		internal const string SetUPnPConfigurationMethod = "setUPnPConfiguration";
		internal const string GetSupportedVersionsMethod = "getSupportedVersions";

		/// <summary>
		/// A null result becomes a BranenorException. Request and parameter errors become
		/// BranenorProtocolException, and internal or authorisation errors become BranenorException.
		/// </summary>
		internal static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
		{
			if (jsonCgiResult == null)
			{
				throw new BranenorException($"Result from device was null.");
			}

			if (!jsonCgiResult.HasError)
			{
				return;
			}

			// Only reached when HasError is true, so Error is read only for failed results.
			ErrorCode errorCode = ParseError(jsonCgiResult.Error.Code);
			switch (errorCode)
			{
				case ErrorCode.InvalidRequest:
				case ErrorCode.RequestBodyTooLarge:
				case ErrorCode.InvalidJsonData:
				case ErrorCode.MethodDoesNotExist:
				case ErrorCode.UnsupportedVersion:
				case ErrorCode.MissingParameters:
				case ErrorCode.InvalidParameters:
					throw new BranenorProtocolException(ExceptionMessage(errorCode, jsonCgiResult.Error));
				case ErrorCode.InternalError:
				case ErrorCode.AuthorizationFailed:
					throw new BranenorException(ExceptionMessage(errorCode, jsonCgiResult.Error));
				// Reached by integer codes that no enum member names, e.g. 5000, because
				// Enum.TryParse accepts any numeric string; the message then shows "5000".
				default:
					throw new BranenorException(string.Format("Unhandled error code in branenor module: {0}", errorCode));
			}
		}

		private static ErrorCode ParseError(int errorCode)
		{
			// Parsing the invariant decimal string lets Enum.TryParse map a number such as 4004 to
			// InvalidParameters.
			if (Enum.TryParse(errorCode.ToString(CultureInfo.InvariantCulture), out ErrorCode errorDescription))
			{
				return errorDescription;
			}

			string message = FormattableString.Invariant($"Unknown UPnP API error code: {errorCode}");
			Log.Warn(message);
			throw new BranenorException(message);
		}

		private static string ExceptionMessage(ErrorCode errorCode, JsonCgiError error)
		{
			// Example: code 4003 with message "x" gives "Failed to call UPnP API due to error:
			// MissingParameters, Code: 4003, Error: x".
			return FormattableString.Invariant($"Failed to call UPnP API due to error: {errorCode}, Code: {(int)errorCode}, Error: {error.Message}");
		}

		/// <summary>
		/// Members are matched against Error.Code by numeric value, so these numbers must stay
		/// exactly as they are.
		/// </summary>
		private enum ErrorCode
		{
			InternalError = 1000,
			InvalidRequest = 2000,
			RequestBodyTooLarge = 2001,
			InvalidJsonData = 3000,
			MethodDoesNotExist = 4000,
			UnsupportedVersion = 4001,
			AuthorizationFailed = 4002,
			MissingParameters = 4003,
			InvalidParameters = 4004
		}
	}
}
