using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Connection;

namespace Telvonex.RemoteAccess.Lookup
{
    /// <summary>
    /// The mapped address depends on which STUN server is asked, because each server sees its own
    /// mapping.
    /// </summary>
    internal interface IStunLookupService
    {
        /// <summary>Gets mapped address of device from stun server.</summary>
        Task<PublicAddressData> GetMappedAddressAsync(IPEndPoint stunServerIp, CancellationToken ct);
    }
}
