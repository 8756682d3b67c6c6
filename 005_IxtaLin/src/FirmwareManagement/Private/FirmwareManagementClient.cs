using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi.JsonCgi;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common.Net;

namespace IxtaLin.FirmwareManagement.Private
{
    /// <summary>
    /// Client for communication with the firmware management API. The API is used to upgrade or commit firmware on
    /// Telvonex Edge devices.
    /// </summary>
    internal class FirmwareManagementClient : IFirmwareManagementClient
    {
        #region Constructor

        public FirmwareManagementClient(IJsonCgiClient jsonCgiClient,
            IResponseParser responseParser
        )
        {
            // Only the CGI client is checked here; the response parser is not validated, so a null
            // parser fails later when a result is parsed.
            Parameter.RequiresNotNull(jsonCgiClient, nameof(jsonCgiClient));
            this.jsonCgiClient = jsonCgiClient;
            this.responseParser = responseParser;
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Upgrades the firmware to the firmware specified in the <paramref name="firmware"/> file.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="firmware"></param>
        /// <param name="uploadProgressAction"></param>
        /// <param name="ct"></param>
        /// <returns>The version of the previous firmware on the device.</returns>
        /// <exception cref="FactoryDefaultMissingException"> Raised if the device requires that the factory default
        /// firmware is executed before a normal firwmare can be executed.</exception>
        public async Task<string> UpgradeAsync(BranenorDevice device,
            Stream firmware,
            Action<UploadProgress> uploadProgressAction,
            CancellationToken ct,
            TimeSpan? httpTimeout = null
        )
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(firmware, nameof(firmware));

            Log.Info("Start firmware upgrade on: {0}", device);

            // The firmware stream is uploaded as the request body; progress callbacks and the
            // optional timeout are passed on unchanged.
            var jsonCgiResult = await this.jsonCgiClient.UploadStreamOperationAsync<FirmwareManagementFirmwareVersion>(device, firmware,
                FirmwareManagementApi.CgiPath, FirmwareManagementApi.ApiVersion,
                FirmwareManagementApi.FirmwareUpgradeMethod, uploadProgressAction, ct, httpTimeout);
            // Must run before parsing, because on error the result data is not meaningful to read.
            ThrowIfError(jsonCgiResult);
            return this.responseParser.ParseFirmwareUpgradeCommand(jsonCgiResult.Data);
        }

        /// <summary>
        /// Upgrades the firmware to the firmware specified in the <paramref name="firmware"/> file.
        /// <br/>
        /// This is a free form upgrade which will be converted to key-value pairs appended to the url.
        /// <br/>
        /// Example: When sent <paramref name="parameters"/> the BRANENOR URL will be: <br/>
        /// /telvonex-cgi/admin/firmwaremanagement.cgi?method=upgrade&amp;api=1.0&amp;parameterA=valueB&amp;parameterC=valueD
        /// </summary>
        /// <param name="device"></param>
        /// <param name="firmware"></param>
        /// <param name="uploadProgressAction"></param>
        /// <param name="ct"></param>
        /// <param name="parameters"></param>
        /// <returns>The version of the previous firmware on the device.</returns>
        public async Task<string> UpgradeAsync(BranenorDevice device,
            Stream firmware,
            System.Collections.Generic.IReadOnlyDictionary<string, string> parameters,
            Action<UploadProgress> uploadProgressAction,
            CancellationToken ct,
            TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(firmware, nameof(firmware));

            Log.Info("Start firmware upgrade on: {0}", device);

            // Same as the overload above, but the extra key-value pairs are sent to the device
            // along with the method and API version.
            var jsonCgiResult = await this.jsonCgiClient.UploadStreamOperationAsync<
                System.Collections.Generic.IReadOnlyDictionary<string, string>, FirmwareManagementFirmwareVersion>(device, firmware,
                FirmwareManagementApi.CgiPath, FirmwareManagementApi.ApiVersion,
                FirmwareManagementApi.FirmwareUpgradeMethod, parameters, uploadProgressAction, ct, httpTimeout);
            ThrowIfError(jsonCgiResult);
            return this.responseParser.ParseFirmwareUpgradeCommand(jsonCgiResult.Data);
        }

        /// <summary>
        /// Commits the firmware which was recently (but not necessarly) upgraded for the <paramref name="device"/>.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<string> CommitAsync(BranenorDevice device, CancellationToken ct)
        {
            // Unlike the upgrade methods, this passes no parameter name to the null check.
            Parameter.RequiresNotNull(device);
            Log.Info("Commit current firmware on: {0}", device);
            var jsonCgiResult = await this.jsonCgiClient.PostOperationAsync<FirmwareManagementFirmwareVersion>(device,
                FirmwareManagementApi.CgiPath, FirmwareManagementApi.ApiVersion,
                FirmwareManagementApi.FirmwareCommitMethod, ct);

            // This overload maps a narrower set of codes, so errors such as the one requiring a
            // factory default step surface here as a plain BranenorException.
            ThrowIfError(jsonCgiResult.Error);
            return this.responseParser.ParseFirmwareUpgradeCommand(jsonCgiResult.Data);
        }

        /// <summary>
        /// Rolls back the firmware which was recently upgraded (same session) for the <paramref name="device"/> with
        /// no risk of bricking the device.
        /// </summary>
        public async Task RollbackAsync(BranenorDevice device, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(device);
            Log.Info("Rollback firmware on: {0}", device);
            // Only success or failure matters here, so the data is read as an untyped object and
            // then discarded.
            var jsonCgiResult = await this.jsonCgiClient.PostOperationAsync<object>(device,
                FirmwareManagementApi.CgiPath, FirmwareManagementApi.ApiVersion,
                FirmwareManagementApi.FirmwareRollbackMethod, ct);

            // Same narrower error mapping as commit, with no check of the returned data.
            ThrowIfError(jsonCgiResult.Error);
        }

        /// <summary>
        /// Gets the status for the firmware management on the device <paramref name="device"/>.
        /// </summary>
        public async Task<FirmwareManagementStatus> StatusAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Log.Info("Get firmware status from: {0}", device);
            var jsonCgiResult = await this.jsonCgiClient.PostOperationAsync<FirmwareManagementStatus>(device,
                FirmwareManagementApi.CgiPath, FirmwareManagementApi.ApiVersion,
                FirmwareManagementApi.FirmwareStatusMethod, ct);

            // The generic overload is used, so a 409 here becomes FactoryDefaultMissingException.
            ThrowIfError(jsonCgiResult);
            // The status object comes back exactly as the device sent it, after deserialisation.
            return jsonCgiResult.Data;
        }

        /// <summary>
        /// Purges (removes the previous inactive firmware) for the <paramref name="device"/> if it has been committed.
        /// </summary>
        public async Task PurgeAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Log.Info("Purge previous firmware on: {0}", device);
            var jsonCgiResult = await this.jsonCgiClient.PostOperationAsync<object>(device,
                FirmwareManagementApi.CgiPath, FirmwareManagementApi.ApiVersion,
                FirmwareManagementApi.FirmwarePurgeMethod, ct);

            ThrowIfError(jsonCgiResult.Error);
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Throws an exception if the <paramref name="error"/> is not null.
        /// </summary>
        private static void ThrowIfError(JsonCgiError error)
        {
            if (error == null)
            {
                return;
            }

            // The raw code is cast straight to the enum with no range check, so an unknown code
            // falls through to the default branch as a BranenorException.
            var firmwareManagementErrorCode = (FirmwareManagementErrorCode) error.Code;
            switch (firmwareManagementErrorCode)
            {
                case FirmwareManagementErrorCode.ParameterNotSupported:
                case FirmwareManagementErrorCode.MethodNotSupported:
                case FirmwareManagementErrorCode.ApiVersionNotSupported:
                case FirmwareManagementErrorCode.SystemBusy:
                case FirmwareManagementErrorCode.InternalError:
                    throw new BranenorProtocolException(
                        GetExceptionMessage(firmwareManagementErrorCode, error));
                default:
                    throw new BranenorException(GetExceptionMessage(firmwareManagementErrorCode, error));
            }
        }

        /// <summary>
        /// Throws an exception if the <paramref name="jsonCgiResult"/> has an error.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            // A null result would throw here, because HasError is read without a null check.
            if (!jsonCgiResult.HasError)
            {
                return;
            }

            // Unlike the cast in the other overload, this conversion throws a BranenorException
            // itself when the code is unknown, before the switch runs.
            var firmwareManagementErrorCode = FirmwareManagementErrorCodeExtension.ToErrorCode(jsonCgiResult.Error.Code);
            switch (firmwareManagementErrorCode)
            {
                case FirmwareManagementErrorCode.ParameterNotSupported:
                case FirmwareManagementErrorCode.MethodNotSupported:
                case FirmwareManagementErrorCode.UncommittedFirmware:
                case FirmwareManagementErrorCode.InvalidImage:
                case FirmwareManagementErrorCode.ApiVersionNotSupported:
                case FirmwareManagementErrorCode.ImageNotMatchingDevice:
                case FirmwareManagementErrorCode.MissingMandatoryDigitalSignature:
                case FirmwareManagementErrorCode.SystemBusy:
                case FirmwareManagementErrorCode.UnknownCustomFirmwareCertificate:
                case FirmwareManagementErrorCode.InternalError:
                    throw new BranenorProtocolException(
                        GetExceptionMessage(firmwareManagementErrorCode, jsonCgiResult.Error));
                // Given its own type so callers can run the factory default step and then retry.
                case FirmwareManagementErrorCode.UpgradeNotAllowedWithoutFactoryDefault:
                    throw new FactoryDefaultMissingException(
                        GetExceptionMessage(firmwareManagementErrorCode, jsonCgiResult.Error));
                default:
                    throw new BranenorException(GetExceptionMessage(firmwareManagementErrorCode, jsonCgiResult.Error));
            }
        }

        /// <summary>
        /// Returns the exception message for the firmware mangement errors.
        /// </summary>
        private static string GetExceptionMessage(FirmwareManagementErrorCode errorCode, JsonCgiError error)
        {
            // The error code appears twice, as its name and as its formatted value; the device
            // message is appended after them.
            return string.Format(CultureInfo.InvariantCulture,
                "Failed to perform firmware management operation due to error: {0}, Code: {1}, Error: {2}",
                errorCode.ToString(), errorCode, error.Message);
        }

        #endregion


        private readonly IJsonCgiClient jsonCgiClient;
        private readonly IResponseParser responseParser;
    }

    internal static class FirmwareManagementErrorCodeExtension
    {
        /// <summary>
        /// Maps HTTP-style codes from the JSON error body to the enum. For example, 423 becomes
        /// SystemBusy, and an unlisted code such as 404 is logged and then thrown.
        /// </summary>
        public static FirmwareManagementErrorCode ToErrorCode(int errorCode)
        {
            switch (errorCode)
            {
                case 400:
                    return FirmwareManagementErrorCode.ParameterNotSupported;
                case 405:
                    return FirmwareManagementErrorCode.MethodNotSupported;
                case 409:
                    return FirmwareManagementErrorCode.UpgradeNotAllowedWithoutFactoryDefault;
                case 412:
                    return FirmwareManagementErrorCode.UncommittedFirmware;
                case 415:
                    return FirmwareManagementErrorCode.InvalidImage;
                case 417:
                    return FirmwareManagementErrorCode.ApiVersionNotSupported;
                case 421:
                    return FirmwareManagementErrorCode.ImageNotMatchingDevice;
                case 422:
                    return FirmwareManagementErrorCode.MissingMandatoryDigitalSignature;
                case 423:
                    return FirmwareManagementErrorCode.SystemBusy;
                case 424:
                    return FirmwareManagementErrorCode.UnknownCustomFirmwareCertificate;
                case 500:
                    return FirmwareManagementErrorCode.InternalError;
                default:
                    var message =
                        string.Format(CultureInfo.InvariantCulture, "Invalid firmware management error code: {0}",
                            errorCode);
                    Log.Warn(message);
                    throw new BranenorException(message);
            }
        }
    }
}
