namespace IxtaLin.RaidManagement.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.Cgi.JsonCgi;

    internal class RaidManagementClient : IRaidManagementClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public RaidManagementClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task<IReadOnlyCollection<RaidDiskStatusContainer>> GetStatusAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            branenorDevice.RequiresNotNull();

            // The body names the same API version and method as the call arguments below; context
            // is sent empty.
            var getStatusRequest = new GetStatusRequest("1.0", string.Empty, "getStatus");
            var response = await jsonCgiClient.PostOperationAsync<GetStatusRequest, GetStatusResponseDataRaids>(branenorDevice, "telvonex-cgi/disks/raid.cgi", "1.0", "getStatus", getStatusRequest, ct, true);
            // On error this throws, so Data is read only from replies without an error.
            ThrowIfError(response, "getStatus");
            // ToList copies the deserialized raids into a fixed list before it is wrapped
            // read-only.
            return response.Data.Raids.ToList().AsReadOnly();
        }

        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult, string methodName)
        {
            if (!jsonCgiResult.HasError)
            {
                return;
            }

            // Any integer is cast; values outside the enum are logged below and end in the default
            // branch.
            RaidErrorCode errorCode = (RaidErrorCode)jsonCgiResult.Error.Code;

            if (!Enum.IsDefined(typeof(RaidErrorCode), errorCode))
            {
                Log.Warn($"Undefined RAID error code '{errorCode}' returned from device.");
            }

            string exceptionMessage = GetExceptionMessage(jsonCgiResult.Error, methodName);

            Log.Warn(exceptionMessage);

            switch (errorCode)
            {
                // State and authentication errors keep their code in a
                // BranenorRaidErrorCodeException so callers can react to them.
                case RaidErrorCode.InternalError:           // An internal server error occurred.
                case RaidErrorCode.RaidIsNotRunning:      // The service is currently not running when executing the call.
                case RaidErrorCode.RaidIsRunning:         // The service is currently running when executing the call.
                case RaidErrorCode.RaidIsSyncing:         // The service is currently syncing, when executing the call.
                case RaidErrorCode.AuthorizationFailed:    // Could not authorize the request.
                case RaidErrorCode.AuthenticationFailed:   // Could not authenticate the request.
                    throw new BranenorRaidErrorCodeException(errorCode, exceptionMessage);

                // Malformed requests and transport failures become protocol errors; the code then
                // appears only in the message text.
                case RaidErrorCode.InvalidJson:          // Failed to parse the request body json.
                case RaidErrorCode.MethodNotSupported:   // The requested method is not supported.
                case RaidErrorCode.RequiredParameterMissing:
                case RaidErrorCode.InvalidParameterValueSpecified:
                case RaidErrorCode.TransportLevelError:
                    throw new BranenorProtocolException(exceptionMessage);

                default:
                    Log.Warn($"Unexpected error from RAID API. {exceptionMessage}");
                    throw new BranenorRaidErrorCodeException(errorCode, exceptionMessage);
            }
        }

        /// <summary>
        /// The message combines method name, numeric code and the device's own text, e.g.
        /// "getStatus", code 500.
        /// </summary>
        private static string GetExceptionMessage(JsonCgiError error, string methodName)
        {
            return string.Format(CultureInfo.InvariantCulture, "Failure calling RAID Management method {0} due to error. Code: {1}, message: '{2}'.", methodName, error.Code, error.Message);
        }
    }
}
