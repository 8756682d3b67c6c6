/*
 * Low-level HTTP calls. They upload a request body with a chosen method, fetch a string, or stream
 * a download into a caller's stream with a user agent, an authorization header and a progress
 * callback.
 */
using System.Text;
using JetBrains.Annotations;

namespace Telvonex.Web.Net
{
    internal interface IHttpTaskClient
    {
        Task<string> UploadStringAsync(RequestData requestData, HttpMethod httpMethod, CancellationToken ct, Encoding encoding = null);

        Task<string> GetStringAsync(Uri endPoint, [NotNull] IEnumerable<RequestHeader> headers, CancellationToken ct);

        Task DownloadDataAsync(Stream destinationStream, Uri downloadUrl, string userAgent, string authorizationHeader, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct);
    }
}
