/*
 * Reads and sets a device's clock and time zone over the JSON CGI interface. Each public method
 * posts one TimeApi method name to the same path and version and awaits the result with
 * ConfigureAwait(false). It then passes the result to ThrowIfError, which turns any error code
 * into an exception. Only the get call returns data; the set calls ignore their object payload.
 * SetDateTimeAsync requires a UTC time and sends it as an ISO 8601 string ending in Z.
 */
namespace IxtaLin.DateAndTime.Private
{
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi.JsonCgi;

    internal class TimeClient : ITimeClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public TimeClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task<GetDateTimeInfoResponse> GetDateTimeInfoAsync(
                     BranenorDevice device,
                     CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // The get call has no request body, so it uses the overload without a request object.
            JsonCgiResult<GetDateTimeInfoResponse> result = await this.jsonCgiClient.PostOperationAsync<GetDateTimeInfoResponse>(
                                                        device,
                                                        TimeApi.CgiPath,
                                                        TimeApi.ApiVersion,
                                                        TimeApi.GetDateTimeInfo,
                                                        ct,
                                                        addPath: true)
                                                    .ConfigureAwait(false);
            // Errors are checked before Data is read, so an error result never yields a value.
            ThrowIfError(result);
            return result.Data;
        }

        public async Task SetDateTimeAsync(BranenorDevice device, DateTime time, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // The UTC precondition matters because FormatToISO8601 copies the fields as they are
            // and appends Z. A local time would be sent as if it were UTC.
            Parameter.Requires(time.Kind == DateTimeKind.Utc);
            // For example, hour 7, minute 5 and second 0 give the time part "T07:05:00Z".
            string isoDateTime = FormatToISO8601(time);
            var request = new SetDateTimeRequest(isoDateTime);
            JsonCgiResult<object> result = await this.jsonCgiClient.PostOperationAsync<SetDateTimeRequest, object>(
                                                 device,
                                                 TimeApi.CgiPath,
                                                 TimeApi.ApiVersion,
                                                 TimeApi.SetDateTime,
                                                 request,
                                                 ct,
                                                 addPath: true)
                                             .ConfigureAwait(false);
            // The reply carries no data of interest, so only its error state is checked.
            ThrowIfError(result);
        }

        public async Task SetPosixTimeZoneAsync(BranenorDevice device, string timeZone, bool isDaylightSavingEnabled, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // A blank zone is rejected before any request is sent.
            Parameter.RequiresNotNullOrWhiteSpace(timeZone);
            var request = new SetPosixTimeZoneRequest(timeZone, isDaylightSavingEnabled);
            JsonCgiResult<object> result = await this.jsonCgiClient.PostOperationAsync<SetPosixTimeZoneRequest, object>(
                                                 device,
                                                 TimeApi.CgiPath,
                                                 TimeApi.ApiVersion,
                                                 TimeApi.SetPosixTimeZone,
                                                 request,
                                                 ct,
                                                 addPath: true)
                                             .ConfigureAwait(false);
            ThrowIfError(result);
        }

        /// <summary>
        /// Client-side codes become BranenorProtocolException; InternalError and any unknown code fall
        /// through to BranenorException.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> result)
        {
            if (result.HasError)
            {
                // The integer code is cast to the enum without validation. A value that is not
                // defined still casts and reaches the default branch.
                var errorCode = (TimeErrorCode)result.Error.Code;
                switch (errorCode)
                {
                    // Client error codes.
                    case TimeErrorCode.InvalidRequest:
                    case TimeErrorCode.RequestBodyTooLarge:
                    case TimeErrorCode.InvalidJsonData:
                    case TimeErrorCode.MethodDoesNotExist:
                    case TimeErrorCode.TheSpecifiedVersionIsNotSupported:
                    case TimeErrorCode.AuthorizationFailed:
                    case TimeErrorCode.MissingParameters:
                    case TimeErrorCode.InvalidParameters:
                    case TimeErrorCode.NoDeviceFoundForTheGivenDeviceName:
                    case TimeErrorCode.InvalidDeviceSupplied:
                        // All the client-side codes listed above share this branch.
                        throw new BranenorProtocolException(GetExceptionMessage(result.Error, errorCode));

                    // Server error codes.
                    case TimeErrorCode.InternalError:
                    default:
                        // InternalError and every unlisted code end here as BranenorException.
                        throw new BranenorException(GetExceptionMessage(result.Error, errorCode));
                }
            }
        }

        private static string GetExceptionMessage(JsonCgiError error, TimeErrorCode errorCode)
        {
            // Both {0} and {1} receive errorCode. For a named code both show the enum name; for an
            // undefined value both show the number.
            return string.Format(
                CultureInfo.InvariantCulture,
                "Failed to perform operation due to error: {0}, code: {1}, message {2}",
                errorCode.ToString(),
                errorCode,
                error.Message);
        }

        private static string FormatToISO8601(DateTime time)
        {
            // Month through second are padded to two digits and Z marks UTC, which matches the UTC
            // precondition in SetDateTimeAsync.
            return time.Year.ToString() + "-" + FormatTwoDigits(time.Month) + "-" + FormatTwoDigits(time.Day) + "T" + FormatTwoDigits(time.Hour) + ":" + FormatTwoDigits(time.Minute) + ":" + FormatTwoDigits(time.Second) + "Z";
        }

        private static string FormatTwoDigits(int dateTimeType)
        {
            // The "d2" format pads to at least two digits: 9 gives "09" and 30 stays "30".
            return dateTimeType.ToString("d2", CultureInfo.InvariantCulture);
        }
    }
}
