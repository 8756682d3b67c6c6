/*
 * Sends a prepared Request with a given HTTP verb, authorized by token credentials and
 * cancellable; the GET, PUT and POST variants return a Response<T> for a class type T, while
 * DELETE returns a plain Response without a payload type.
 */
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Sites.Rest.Common.Client
{
    internal interface IRequestRestClient
    {
        Task<Response<T>> SendAndParseGetRequestAsync<T>(Request request, TokenCredentials tokenCredentials, CancellationToken ct) where T : class;

        Task<Response<T>> SendAndParsePutRequestAsync<T>(Request request, TokenCredentials tokenCredentials, CancellationToken ct) where T : class;

        Task<Response<T>> SendAndParsePostRequestAsync<T>(Request request, TokenCredentials tokenCredentials, CancellationToken ct) where T : class;

        Task<Response> SendDeleteRequestAsync(Request request, TokenCredentials tokenCredentials, CancellationToken ct);
    }
}
