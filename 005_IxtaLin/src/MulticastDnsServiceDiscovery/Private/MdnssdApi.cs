/*
 * Holds the mDNS-SD CGI path, API version and method names, and turns a JSON CGI result into an
 * exception when the device reports an error. ThrowIfError is called after every request by the
 * discovery client; it returns silently on success and otherwise maps the numeric error code to an
 * ErrorCode value and throws.
 */
namespace IxtaLin.MulticastDnsServiceDiscovery.Private
{
    using System;
    using System.Globalization;
    using Telvonex.Core.Logging;
    using IxtaLin.Cgi.JsonCgi;

    internal class MdnssdApi
    {
        internal const string CgiPath = "telvonex-cgi/mdnssd.cgi";

        internal const string ApiVersion = "1.0";

        internal const string GetMdnssdInfoMethod = "getMdnssdInfo";
        internal const string SetMdnssdConfigurationMethod = "setMdnssdConfiguration";
        internal const string GetSupportedVersionsMethod = "getSupportedVersions";

        internal static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            if (jsonCgiResult == null)
            {
                throw new BranenorException(message: "Result from device was null.");
            }

            if (!jsonCgiResult.HasError)
            {
                return;
            }

            ErrorCode errorCode = ParseError(jsonCgiResult.Error.Code);
            switch (errorCode)
            {
                // These request-side codes become protocol exceptions, and the remaining known
                // codes become general BranenorException.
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
                // Reached by any parsed code that has no case above, and this message carries only
                // the code, not the device's error text.
                default:
                    throw new BranenorException($"Unhandled error code in branenor module: {errorCode}");
            }
        }

        private static ErrorCode ParseError(int errorCode)
        {
            // The integer is turned into an invariant-culture string before parsing so the enum
            // lookup does not depend on the current culture's number format.
            if (Enum.TryParse(errorCode.ToString(CultureInfo.InvariantCulture), out ErrorCode errorCodeEnum))
            {
                return errorCodeEnum;
            }

            var warnMsg = FormattableString.Invariant($"Unknown mDNS-SD API error code: {errorCode}");
            Log.Warn(warnMsg);

            throw new BranenorException(warnMsg);
        }

        private static string ExceptionMessage(ErrorCode errorCode, JsonCgiError error)
        {
            // For code 4001 this reads "Failed to call mDNS-SD API due to error:
            // UnsupportedVersion, Code: 4001, Error: " followed by the device's message.
            return FormattableString.Invariant($"Failed to call mDNS-SD API due to error: {errorCode}, Code: {(int)errorCode}, Error: {error.Message}");
        }

        /// <summary>
        /// Values are the numeric codes the device sends in the error object; 1000 and 4002 raise
        /// BranenorException and the rest raise BranenorProtocolException.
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
            InvalidParameters = 4004,
        }
    }
}
