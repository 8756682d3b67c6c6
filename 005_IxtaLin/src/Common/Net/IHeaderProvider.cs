using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Provides HTTP-headers for a HTTP request
    /// </summary>
    public interface IHeaderProvider
    {
        /// <summary>
        /// Gets the headers.
        /// </summary>
        /// <param name="device">The device that will be targeted</param>
        /// <param name="uri">Uri from web project (absolute to relative Uri gives null exception in extract credentials)</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>Dictionary of headers, null on exceptions.</returns>
        Task<IReadOnlyDictionary<string, string>> GetHeadersAsync(BranenorDevice device, Uri uri, CancellationToken ct);
    }
}
