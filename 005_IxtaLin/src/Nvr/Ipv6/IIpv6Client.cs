/*
 * Declares reading an NVR's IPv6 information and switching IPv6 on or off, with each switch
 * returning a bool.
 */
using IxtaLin.Nvr.Discovery;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Ipv6;

#region IIpv6Client
public interface IIpv6Client
{
    /// <summary>
    /// Only this read accepts an optional callTimeout.
    /// </summary>
    Task<NvrGetIpv6AddressResponse> GetIpv6InfoAsync(BranenorDevice device,
                                                     CancellationToken ct,
                                                     TimeSpan? callTimeout = null);

    Task<bool> EnableIpv6Async(BranenorDevice device, CancellationToken ct);
    Task<bool> DisableIpv6Async(BranenorDevice device, CancellationToken ct);
}
#endregion
