/*
 * Unsigned string-based POST, PUT and GET, plus a streamed download, each with an optional HTTP
 * timeout; only POST takes a text encoding. CredentialsService sends its signed OAuth requests
 * through this POST by putting the Authorization header in the request data.
 */
using System.Text;

namespace Telvonex.Web.Net
{
    internal interface IWebTaskClient
    {
        Task<string> PostStringAsync(RequestData requestData, CancellationToken ct, TimeSpan? httpTimeout = null, Encoding encoding = null);

        Task<string> PutAsync(RequestData requestData, CancellationToken ct, TimeSpan? httpTimeout = null);

        Task<string> GetAsync(Uri url, IEnumerable<RequestHeader> headers, CancellationToken ct, TimeSpan? httpTimeout = null);

        Task DownloadDataAsync(System.IO.Stream destinationStream, Uri downloadUrl, string userAgent, string authorizationHeader, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct, TimeSpan? httpTimeout = null);
    }
}
