/*
 * A JSON GET by resource path with the caller's headers and timeout; headers must not be null.
 */
using JetBrains.Annotations;

namespace Telvonex.Web.Net
{
    internal interface IFallbackJsonClient
    {
        Task<T> GetAsync<T>(string resourcePath, [NotNull] ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct);
    }
}
