/*
 * Sends a Request with token credentials as a POST, PUT, GET or DELETE and returns the raw
 * HttpResponseMessage. The verb is set by which method is called, and each call can be cancelled
 * through its token.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Sites.Rest.Common.Client.Private
{
    internal interface IRestClient
    {
        Task<HttpResponseMessage> PostAsync(Request request, TokenCredentials tokenCredentials, CancellationToken ct);

        Task<HttpResponseMessage> PutAsync(Request request, TokenCredentials tokenCredentials, CancellationToken ct);

        Task<HttpResponseMessage> GetAsync(Request request, TokenCredentials tokenCredentials, CancellationToken ct);

        Task<HttpResponseMessage> DeleteAsync(Request request, TokenCredentials tokenCredentials, CancellationToken ct);
    }
}
