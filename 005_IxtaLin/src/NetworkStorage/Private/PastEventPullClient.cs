/*
 * Fetches stored event notifications from the device with a single JSON CGI method and maps an
 * error reply to one of two exception types by its numeric code. Cancellation is checked before
 * the request, and the reply's data is returned only when no error was reported.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.NetworkStorage.Private
{
    /// <summary>
    /// Pulls stored event notifications with one method call and turns a device error into an
    /// exception, so callers see either data or a throw.
    /// </summary>
    internal class PastEventPullClient : IPastEventPullClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public PastEventPullClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task<GetEventNotificationsResponse> GetEventNotificationsAsync(BranenorDevice device, GetEventNotificationsRequest request, CancellationToken ct)
        {
            // A cancelled token stops the call here, before anything is sent to the device.
            ct.ThrowIfCancellationRequested();

            var result = await this.jsonCgiClient.PostOperationAsync<GetEventNotificationsRequest, GetEventNotificationsResponse>
                (device, PastEventPullApi.PastEventPullCgiPath, PastEventPullApi.PastEventPullApiVersion,
                PastEventPullApi.GetEventInformationMethod, request, ct, true);

            // Runs before Data is read, so callers never get the data of an error reply.
            PastEventPullClient.ThrowIfError(result);

            return result.Data;
        }

        /// <summary>
        /// An internal error or a code not listed becomes BranenorException; the others, which the
        /// caller can act on, BranenorProtocolException.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> result)
        {
            if (result.HasError)
            {
                // Any integer casts to the enum, so a code with no named member still arrives here
                // and falls to the default branch.
                var errorCode = (PastEventPullErrorCode)result.Error.Code;
                // For a code with no named member, ToString gives the number itself, so the
                // message shows it twice, e.g. "error: 42, code: 42" if 42 had no member.
                string message = string.Format(
                    CultureInfo.InvariantCulture,
                    "Failed to pull past events due to error: {0}, code: {1}, message {2}",
                    errorCode.ToString(),
                    (int)errorCode,
                    result.Error.Message);
                switch (errorCode)
                {
                    case PastEventPullErrorCode.InvalidContentType:
                    case PastEventPullErrorCode.InvalidJsonFormat:
                    case PastEventPullErrorCode.InvalidJsonValue:
                    case PastEventPullErrorCode.InvalidApiVersion:
                    case PastEventPullErrorCode.MethodNotFound:
                    case PastEventPullErrorCode.IndexOutOfBounds:
                        throw new BranenorProtocolException(message);
                    // Named next to default, so both give the same exception type.
                    case PastEventPullErrorCode.InternalError:
                    default:
                        throw new BranenorException(message);
                }
            }
        }
    }
}
