/*
 * Supplies the default request headers, which are only a User-Agent taken from the user agent
 * configuration. The request message factory adds these headers to every request it builds.
 */
namespace IxtaLin.Common.Net.Private
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Supplies the User-Agent header (entry assembly's product name and version).
    /// </summary>
    internal class DefaultBranenorHeaderProvider : IHeaderProvider
    {
        private readonly IBranenorUserAgentConfiguration userAgentConfiguration;

        /// <summary>
        /// Uses the default user agent configuration.
        /// </summary>
        public DefaultBranenorHeaderProvider() : this(new DefaultBranenorUserAgentConfiguration())
        {
        }

        public DefaultBranenorHeaderProvider(IBranenorUserAgentConfiguration userAgentConfiguration)
        {
            this.userAgentConfiguration = userAgentConfiguration;
        }

        public Task<IReadOnlyDictionary<string, string>> GetHeadersAsync(BranenorDevice device, Uri uri, CancellationToken ct)
        {
            // A new dictionary on each call, with the same header for any device or URI.
            IReadOnlyDictionary<string, string> headers = new Dictionary<string, string> { { "User-Agent", userAgentConfiguration.GetUserAgent() } };
            return Task.FromResult(headers);
        }
    }
}
