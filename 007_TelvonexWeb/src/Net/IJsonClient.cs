/*
 * JSON requests addressed by a full URI, each with an explicit HTTP timeout. POST and PUT come in
 * forms that deserialize a reply of type T and in forms that return no value. GET and POST also
 * have forms without credentials.
 */
using Telvonex.Web.OAuth;
using System.Text;

namespace Telvonex.Web.Net
{
    internal interface IJsonClient
    {
        /// <summary>
        /// This unsigned POST is the only method here that takes a text encoding.
        /// </summary>
        Task<T> PostAsync<TRequest, T>(RequestData<TRequest> requestData, Uri endpoint, TimeSpan httpTimeout, CancellationToken ct, Encoding encoding = null) where TRequest : class;

        Task<T> PostAsync<TRequest, T>(RequestData<TRequest> requestData, Uri endpoint, TokenCredentials credentials, TimeSpan httpTimeout, CancellationToken ct) where TRequest : class;

        Task PostAsync<TRequest>(RequestData<TRequest> requestData, Uri endpoint, TokenCredentials credentials, TimeSpan httpTimeout, CancellationToken ct) where TRequest : class;

        Task<T> PutAsync<TRequest, T>(RequestData<TRequest> requestData, Uri endpoint, TokenCredentials credentials, TimeSpan httpTimeout, CancellationToken ct) where TRequest : class;

        Task PutAsync<TRequest>(RequestData<TRequest> requestData, Uri endpoint, TokenCredentials credentials, TimeSpan httpTimeout, CancellationToken ct) where TRequest : class;

        Task<T> GetAsync<T>(Uri url, ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct);

        Task<T> GetAsync<T>(Uri url, TokenCredentials credentials, ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct);
    }
}
