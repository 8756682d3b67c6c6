/*
 * Declares a single read of an NVR's IPv4 configuration.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Ipv4
{
    #region IIpv4Client
    public interface IIpv4Client
    {
        /// <summary>
        /// callTimeout is optional and defaults to null, which leaves the timeout to the
        /// implementation.
        /// </summary>
        Task<Ipv4Configuration> GetIpv4ConfigurationAsync(BranenorDevice device,
                                                          CancellationToken ct,
                                                          TimeSpan? callTimeout = null);
    }
    #endregion
}
