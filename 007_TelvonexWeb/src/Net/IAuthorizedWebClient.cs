/*
 * String-based GET, POST and PUT. Every method requires token credentials, and each takes an
 * optional HTTP timeout.
 */
using Telvonex.Web.OAuth;
using JetBrains.Annotations;

namespace Telvonex.Web.Net
{
    internal interface IAuthorizedWebClient
    {
        /// <summary>
        /// Only credentials carries the NotNull mark here; headers does not.
        /// </summary>
        Task<string> GetAsync(Uri url, [NotNull] TokenCredentials credentials, ICollection<RequestHeader> headers, CancellationToken ct, TimeSpan? httpTimeout = null);

        Task<string> PostStringAsync([NotNull] RequestData requestData, [NotNull] TokenCredentials credentials, CancellationToken ct, TimeSpan? httpTimeout = null);

        Task<string> PutAsync([NotNull] RequestData requestData, [NotNull] TokenCredentials credentials, CancellationToken ct, TimeSpan? httpTimeout = null);
    }
}
