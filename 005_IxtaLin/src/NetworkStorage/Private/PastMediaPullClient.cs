/*
 * Queries stored media on the device: the media information lookup and the stream lookup are two
 * methods on one JSON CGI path, and both are sent through CallMethodAsync. A reply with an error
 * becomes an exception chosen by its numeric code; otherwise its data is returned.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.NetworkStorage.Private
{
    /// <summary>
    /// Looks up stored media and its stream, one method call each, and turns a device error into an
    /// exception, so callers see either data or a throw.
    /// </summary>
    internal class PastMediaPullClient : IPastMediaPullClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public PastMediaPullClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        /// <summary>
        /// Only picks the method name and types; cancellation, posting and error mapping happen in
        /// CallMethodAsync.
        /// </summary>
        public async Task<GetMediaInformationResponse> GetMediaInformationAsync(BranenorDevice device, GetMediaInformationRequest request, CancellationToken ct)
        {
            return await this.CallMethodAsync<GetMediaInformationRequest, GetMediaInformationResponse>
                (PastMediaPullApi.GetMediaInformationMethod, device, request, ct);
        }

        public async Task<FindMediaStreamResponse> FindMediaStreamAsync(BranenorDevice device, FindMediaStreamRequest request, CancellationToken ct)
        {
            return await this.CallMethodAsync<FindMediaStreamRequest, FindMediaStreamResponse>
                (PastMediaPullApi.FindMediaStreamMethod, device, request, ct);
        }

        /// <summary>
        /// Common path of both lookups: a cancelled token throws before any request, then the
        /// method is posted with the fixed path and API version, and the result is checked before
        /// its data is returned.
        /// </summary>
        private async Task<TResponse> CallMethodAsync<TRequest, TResponse>(string method, BranenorDevice device, TRequest request, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            var result = await this.jsonCgiClient.PostOperationAsync<TRequest, TResponse>
                (device, PastMediaPullApi.PastMediaPullCgiPath, PastMediaPullApi.PastMediaPullApiVersion,
                method, request, ct, true);

            PastMediaPullClient.ThrowIfError(result);

            return result.Data;
        }

        /// <summary>
        /// An internal error or a code not listed becomes BranenorException; the others, such as
        /// an unknown media id, BranenorProtocolException.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> result)
        {
            if (result.HasError)
            {
                // The cast accepts any integer, and ToString then gives the member's name, or the
                // bare number when no member matches.
                var errorCode = (PastMediaPullErrorCode)result.Error.Code;
                string message = string.Format(
                    CultureInfo.InvariantCulture,
                    "Failed to pull past media due to error: {0}, code: {1}, message {2}",
                    errorCode.ToString(),
                    (int)errorCode,
                    result.Error.Message);
                // Media-specific codes such as MediaNotStreamable are grouped with the
                // request-format codes, so all eight listed codes give the same exception type.
                switch (errorCode)
                {
                    case PastMediaPullErrorCode.InvalidContentType:
                    case PastMediaPullErrorCode.InvalidJsonFormat:
                    case PastMediaPullErrorCode.InvalidJsonValue:
                    case PastMediaPullErrorCode.InvalidApiVersion:
                    case PastMediaPullErrorCode.MethodNotFound:
                    case PastMediaPullErrorCode.MediaIdNotFound:
                    case PastMediaPullErrorCode.MediaNotStreamable:
                    case PastMediaPullErrorCode.IndexOutOfBounds:
                        throw new BranenorProtocolException(message);
                    // Named explicitly but handled exactly like default.
                    case PastMediaPullErrorCode.InternalError:
                    default:
                        throw new BranenorException(message);
                }
            }
        }
    }
}
