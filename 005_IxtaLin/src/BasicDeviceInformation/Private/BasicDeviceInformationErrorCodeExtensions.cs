/*
 * Maps the numeric error code of a failed basic device information JSON CGI reply to a
 * BasicDeviceInformationErrorCode. BasicDeviceInformationClient.ThrowIfError then uses that value
 * to choose between a BranenorProtocolException and a BranenorException.
 */
namespace IxtaLin.BasicDeviceInformation.Private
{
    using System.Globalization;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Basic device information error codes extensions.
    /// </summary>
    internal static class BasicDeviceInformationErrorCodeExtensions
    {
        /// <summary>
        /// Converts a numeric value into an error code.
        /// </summary>
        /// <param name="errorCode">
        /// The error code in decimal.
        /// </param>
        /// <returns>
        /// The error code.
        /// </returns>
        public static BasicDeviceInformationErrorCode ToErrorCode(int errorCode)
        {
            // Only the eight codes below are accepted, and each maps to exactly one enum value.
            // For example, 2003 returns ApiVersionNotSupported, which ThrowIfError turns into a
            // BranenorProtocolException.
            switch (errorCode)
            {
                case 1000:
                    return BasicDeviceInformationErrorCode.InvalidParameterValue;
                case 2001:
                    return BasicDeviceInformationErrorCode.AccessForbidden;
                case 2002:
                    return BasicDeviceInformationErrorCode.HttpRequestTypeNotSupported;
                case 2003:
                    return BasicDeviceInformationErrorCode.ApiVersionNotSupported;
                case 2004:
                    return BasicDeviceInformationErrorCode.MethodNotSupported;
                case 4000:
                    return BasicDeviceInformationErrorCode.InvalidJsonFormat;
                case 4002:
                    return BasicDeviceInformationErrorCode.RequiredParameterMissingOrInvalid;
                case 8000:
                    return BasicDeviceInformationErrorCode.InternalError;
                // Any other code, such as 0 or a negative value, is logged and thrown here.
                // ThrowIfError's own switch is then never reached, and the device's error message
                // is not part of this exception.
                default:
                    var m = string.Format(CultureInfo.InvariantCulture, "Invalid basic device information error code: {0}", errorCode);
                    Log.Warn(m);
                    throw new BranenorException(m);
            }
        }
    }
}
