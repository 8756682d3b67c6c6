using System;
using System.Net.Http;
using System.Threading.Tasks;

using JetBrains.Annotations;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Builds the HttpClient used for plain BRANENOR calls; the timeout is nullable, so callers may
    /// leave it unset and take whatever default the implementation applies.
    /// </summary>
    internal interface IBranenorHttpClientFactory
    {
        /// <summary>
        /// Creates http client for branenor device
        /// </summary>
        /// <param name="branenorDevice">branenor device</param>
        /// <param name="uri">Uri</param>
        /// <param name="httpTimeout">httpTimeout</param>
        /// <param name="preAuthenticate">A boolean to indicate whether or not to pre-authenticate all requests to the device</param>
        /// <param name="expect100Continue">A boolean to indicate whether or not to enable 100Continue behavior</param>
        Task<HttpClient> CreateAsync(
            [NotNull] BranenorDevice branenorDevice,
            [NotNull] Uri uri,
            TimeSpan? httpTimeout,
            bool preAuthenticate,
            bool expect100Continue);
    }
}
