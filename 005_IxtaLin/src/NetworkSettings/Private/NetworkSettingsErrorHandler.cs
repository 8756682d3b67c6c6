/*
 * Turns a failed JSON CGI result from a network settings call into an exception. ThrowIfError
 * tries the shared general codes first, then hands any other code to a per-method handler chosen
 * by operation name, so once HasError is set every path ends in a throw. Protocol errors raise
 * BranenorProtocolException and the rest raise BranenorException. Sub-codes are described through
 * an enum picked by the same operation name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using IxtaLin.Cgi.JsonCgi;
using IxtaLin.NetworkSettings.Private.ErrorCodes;

namespace IxtaLin.NetworkSettings.Private
{
    /// <summary>
    /// Provides error handling for network settings operations based on on error codes and sub-codes.
    /// </summary>
    internal static class NetworkSettingsErrorHandler
    {
        /// <summary>
        /// Checks if a JSON CGI result indicates an error and throws appropriate exception.
        /// </summary>
        /// <typeparam name="T">The type of the result data.</typeparam>
        /// <param name="operation">The CGI operation name.</param>
        /// <param name="jsonCgiResult">The JSON CGI result to check.</param>
        public static void ThrowIfError<T>(string operation, JsonCgiResult<T> jsonCgiResult)
        {
            // A result without an error passes through untouched, so Error is read only when
            // HasError is set.
            if (!jsonCgiResult.HasError)
            {
                return;
            }

            // General codes are tried first, so a shared code such as 4004 is reported the same
            // way for every operation. Only a code outside that set returns here and reaches the
            // per-method enums.
            ThrowIfGeneralError(operation, jsonCgiResult);
            ThrowIfMethodSpecificError(operation, jsonCgiResult);
        }

        private static void ThrowIfGeneralError<T>(string operation, JsonCgiResult<T> jsonCgiResult)
        {
            // ToErrorCode yields InvalidErrorCode for any number outside the general table, which
            // is the signal to leave the code to the method-specific handlers.
            var generalError = GeneralErrorCodeExtensions.ToErrorCode(jsonCgiResult.Error.Code);
            if (generalError == GeneralErrorCode.InvalidErrorCode)
            {
                // Not a general error code.
                return;
            }

            switch (generalError) 
            {
                case GeneralErrorCode.InvalidErrorCode:
                // InternalError breaks out of the switch and is raised below as a plain
                // BranenorException carrying the server message but no sub-code.
                case GeneralErrorCode.InternalError:
                    // Not a convention protocol error.
                    break;

                case GeneralErrorCode.InvalidRequest:
                case GeneralErrorCode.RequestBodyTooLarge:
                case GeneralErrorCode.InvalidJsonData:
                case GeneralErrorCode.MethodDoesNotExist:
                case GeneralErrorCode.UnsupportedVersion:
                case GeneralErrorCode.AuthorizationFailed:
                case GeneralErrorCode.MissingParameters:
                case GeneralErrorCode.InvalidParameters:
                    // Every other general code is a protocol error. Its message includes the
                    // sub-code and a description looked up against the operation's sub-code enum;
                    // that description is null for operations without one.
                    throw new BranenorProtocolException(
                        GetExceptionMessage(operation,
                            (int)generalError,
                            jsonCgiResult.Error.Message,
                            jsonCgiResult.Error.Details?.SubCode,
                            TryGetSubCodeDescription(jsonCgiResult.Error.Details?.SubCode, operation)));
            }

            // Not a convention protocol error.
            throw new BranenorException(
                GetExceptionMessage(
                    operation,
                    (int)generalError,
                    jsonCgiResult.Error.Message));
        }

        private static void ThrowIfMethodSpecificError<T>(string operation, JsonCgiResult<T> jsonCgiResult)
        {
            // Operation names must match the CGI method names exactly; an unlisted operation
            // always throws a generic BranenorException.
            switch (operation)
            {
                // Each listed handler throws on every path, so ThrowIfError never returns normally
                // once the result has an error.
                case "testWLANStationSettings":
                    HandleTestWlanStationSettingsError(jsonCgiResult.Error);
                    break;

                case "setHostnameConfiguration":
                    HandleSetHostnameConfigurationError(jsonCgiResult.Error);
                    break;

                case "setIPv4AddressConfiguration":
                    HandleSetIPv4AddressConfigurationError(jsonCgiResult.Error);
                    break;

                case "setResolverConfiguration":
                    HandleSetResolverConfigurationError(jsonCgiResult.Error);
                    break;

                default:
                    throw new BranenorException(
                        GetExceptionMessage(operation, jsonCgiResult.Error.Code, "Missing method specific error handler."));
            }
        }

        /// <summary>
        /// Every code for this method is raised as a protocol error. The mapped enum value is cast
        /// back to int, so the message shows the same number the server sent.
        /// </summary>
        private static void HandleSetHostnameConfigurationError(JsonCgiError error)
        {
            var mappedError = ConvertToErrorCode<SetHostNameConfigurationErrorCode>(error.Code);

            throw new BranenorProtocolException(
              GetExceptionMessage(
                  "setHostnameConfiguration",
                  (int)mappedError,
                  error.Message,
                  error.Details?.SubCode,
                  TryGetSubCodeDescription(error.Details?.SubCode, "setHostnameConfiguration")));
        }

        private static void HandleSetIPv4AddressConfigurationError(JsonCgiError error)
        {
            // Only the missing-device code counts as a protocol error; every other code falls
            // through to a BranenorException.
            var mappedError = ConvertToErrorCode<SetIpV4AddressConfigurationErrorCode>(error.Code);

            // A code matching no case takes the fallback below, which replaces the server message
            // with "Unknown error code" but keeps the sub-code details.
            switch (mappedError)
            {
                case SetIpV4AddressConfigurationErrorCode.NoDeviceFoundForTheGivenDeviceName:
                    throw new BranenorProtocolException(GetExceptionMessage(
                        "setIPv4AddressConfiguration",
                        (int)mappedError,
                        error.Message,
                        error.Details?.SubCode,
                        TryGetSubCodeDescription(error.Details?.SubCode, "setIPv4AddressConfiguration")));
            }

            // Not a convention protocol error.
            throw new BranenorException(GetExceptionMessage(
                "setIPv4AddressConfiguration",
                (int)mappedError,
                "Unknown error code",
                error.Details?.SubCode,
                TryGetSubCodeDescription(error.Details?.SubCode, "setIPv4AddressConfiguration")));
        }

        /// <summary>
        /// As with hostnames, every resolver code is a protocol error, with the sub-code described
        /// through SetResolverConfigurationErrorSubCode.
        /// </summary>
        private static void HandleSetResolverConfigurationError(JsonCgiError error)
        {
            var mappedError = ConvertToErrorCode<SetResolverConfigurationErrorCode>(error.Code);

            throw new BranenorProtocolException(
                GetExceptionMessage(
                    "setResolverConfiguration",
                    (int)mappedError,
                    error.Message,
                    error.Details?.SubCode,
                    TryGetSubCodeDescription(error.Details?.SubCode, "setResolverConfiguration")));
        }

        private static void HandleTestWlanStationSettingsError(JsonCgiError error)
        {
            var mappedError = ConvertToErrorCode<TestWlanStationSettingsErrorCode>(error.Code);

            // Only these two codes count as protocol errors. No sub-code is passed, and any other
            // code is reported with "Unknown error code" in place of the server message.
            switch (mappedError)
            {
                case TestWlanStationSettingsErrorCode.NotValidIp:
                case TestWlanStationSettingsErrorCode.StationIpAndDeviceIpAreNotInTheSameSubnet:
                    throw new BranenorProtocolException(GetExceptionMessage(
                        "testWLANStationSettings",
                        (int)mappedError,
                        error.Message));
            }

            // Not a convention protocol error.
            throw new BranenorException(GetExceptionMessage(
                    "testWLANStationSettings",
                    (int)mappedError,
                    "Unknown error code"));
        }

        /// <summary>
        /// Attempts to get the description for a sub-code.
        /// </summary>
        /// <param name="subCode">The sub-code</param>
        /// <param name="operation">The current operation to determine method scope.</param>
        /// <returns>The sub-code description, if one was found or <c>null</c>.</returns>
        private static string? TryGetSubCodeDescription(int? subCode, string operation)
        {
            // A missing sub-code yields null, matching the null sub-code the callers pass
            // alongside it.
            if (!subCode.HasValue)
            {
                return null;
            }

            // Stays null for operations without a sub-code enum, such as testWLANStationSettings
            // reaching here through the general-error path.
            Enum? subCodeEnumValue = null;

            // Additional details contains a sub code which will be defined in enum based on the current calling method.
            switch (operation)
            {
                case "setHostnameConfiguration":
                    // Enum.ToObject accepts any integer, so a sub-code with no matching member
                    // still produces an enum value holding that number.
                    subCodeEnumValue = (SetHostNameConfigurationErrorSubCode)Enum.ToObject(
                        typeof(SetHostNameConfigurationErrorSubCode),
                        subCode);
                    break;

                case "setIPv4AddressConfiguration":
                    subCodeEnumValue = (SetIpV4AddressConfigurationErrorSubCode)Enum.ToObject(
                        typeof(SetIpV4AddressConfigurationErrorSubCode),
                        subCode);
                    break;

                case "setResolverConfiguration":
                    subCodeEnumValue = (SetResolverConfigurationErrorSubCode)Enum.ToObject(
                        typeof(SetResolverConfigurationErrorSubCode),
                        subCode);
                    break;
            }

            if (subCodeEnumValue is null)
            {
                return null;
            }

            // For a defined member, ToString gives its name and GetMember finds it. For an
            // undefined value, ToString gives the digits, GetMember finds nothing, and the
            // fallback below returns those digits.
            var memberInfo = subCodeEnumValue.GetType()
                .GetMember(subCodeEnumValue.ToString())
                .FirstOrDefault();

            return memberInfo?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? subCodeEnumValue.ToString();
        }

        /// <summary>
        /// Enum.Parse accepts the decimal digits of the code and returns that value even when no
        /// member of T defines it, so an unknown server code still maps and later prints as its
        /// number.
        /// </summary>
        private static T ConvertToErrorCode<T>(int errorCode)
            where T : struct
        {
            // The struct constraint also admits non-enum value types, so the enum check runs at
            // run time and throws a BranenorException before any parsing.
            if (!typeof(T).IsEnum)
            {
                throw new BranenorException("Type is not enum");
            }

            return (T)Enum.Parse(typeof(T), errorCode.ToString(CultureInfo.CurrentCulture));
        }

        private static string GetExceptionMessage(
            string operation,
            int errorCode,
            string error,
            int? subCode = null,
            string? subCodeDescription = null)
        {
            // The long format appends the sub-code and its description in parentheses. A null
            // description leaves the parentheses empty, as in "Sub-Code: 3 ()".
            if (subCode is null)
            {
                return string.Format(
                   CultureInfo.InvariantCulture,
                   "Network settings method {0} failed due to errorCode: {1}, Error: {2}",
                   operation,
                   errorCode,
                   error);
            }

            return string.Format(
                CultureInfo.InvariantCulture,
                "Network settings method {0} failed due to errorCode: {1}, Error: {2}, Sub-Code: {3} ({4})",
                operation,
                errorCode,
                error,
                subCode,
                subCodeDescription);
        }
    }
}
