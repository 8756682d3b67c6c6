/*
 * Declares reading and writing an NVR's DNS configuration. Writes take a separate
 * SetDnsConfiguration type rather than the DnsConfiguration that reads return.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Dns
{
    #region IDnsClient
    public interface IDnsClient
    {
        /// <summary>
        /// callTimeout is optional and defaults to null, which leaves the timeout to the
        /// implementation.
        /// </summary>
        Task<DnsConfiguration> GetDnsConfigurationAsync(BranenorDevice device,
                                                        CancellationToken ct,
                                                        TimeSpan? callTimeout = null);

        Task SetDnsConfigurationAsync(BranenorDevice device,
                                      SetDnsConfiguration configuration,
                                      CancellationToken ct,
                                      TimeSpan? callTimeout = null);
    }
    #endregion
}
