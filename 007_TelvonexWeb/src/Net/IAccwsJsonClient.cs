/*
 * JSON calls to the Accws service, addressed by resource path rather than by a full URI, each with
 * its own HTTP timeout. GET and POST each come in an anonymous form and a form signed with token
 * credentials. PUT comes only in the signed form.
 */
using Telvonex.Web.OAuth;
using JetBrains.Annotations;

namespace Telvonex.Web.Net
{
    internal interface IAccwsJsonClient
    {
        /// <summary>
        /// The headers collection is marked NotNull, so pass an empty collection rather than null
        /// when there are no headers.
        /// </summary>
        Task<T> GetAsync<T>(string resourcePath, [NotNull] ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct);

        Task<T> GetAsync<T>(string resourcePath, [NotNull] TokenCredentials credentials, [NotNull] ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct);

        Task<T> PostAsync<TRequest, T>([NotNull] RequestData<TRequest> request, string resourcePath, TimeSpan httpTimeout, CancellationToken ct) where TRequest : class;

        Task<T> PostAsync<TRequest, T>([NotNull] RequestData<TRequest> request, string resourcePath, [NotNull] TokenCredentials credentials, TimeSpan httpTimeout, CancellationToken ct) where TRequest : class;

        Task<T> PutAsync<TRequest, T>([NotNull] RequestData<TRequest> request, string resourcePath, [NotNull] TokenCredentials credentials, TimeSpan httpTimeout, CancellationToken ct) where TRequest : class;
    }
}
