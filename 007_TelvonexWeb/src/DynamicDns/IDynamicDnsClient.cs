/*
 * Registers devices with dynamic DNS and resolves serial numbers, both in batches under token
 * credentials, with one result sequence per call.
 */
using Telvonex.Web.OAuth;

namespace Telvonex.Web.DynamicDns
{
    public interface IDynamicDnsClient
    {
        Task<IEnumerable<DnsRegisterResult>> RegisterAsync(IEnumerable<DnsDevice> devices, TokenCredentials credentials, CancellationToken ct);

        Task<IEnumerable<DnsResolveResult>> ResolveAsync(IEnumerable<string> serialNumbers, TokenCredentials credentials, CancellationToken ct);
    }
}
