using System.Net;
using Telvonex.MediaStreaming.Private;

namespace Telvonex.MediaStreaming;

/// <summary>
/// The local address to connect from: for a link-local camera (169.254.0.0/16, fe80::/10) the
/// address of the chosen network interface, as several interfaces may have such a network;
/// any address otherwise.
/// </summary>
internal class SourceAddressResolver : ISourceAddressResolver
{
    private readonly INetworkInterfaceResolver networkInterfaceResolver;

    public SourceAddressResolver(INetworkInterfaceResolver networkInterfaceResolver)
    {
        this.networkInterfaceResolver = networkInterfaceResolver;
    }

    public bool IsLinkLocalAddress(string host)
    {
        if (!IPAddress.TryParse(host, out var address))
        {
            return false;
        }

        return address.IsIPv6LinkLocal ||
               (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && address.GetAddressBytes()[0] == 169 && address.GetAddressBytes()[1] == 254);
    }

    public async Task<IPAddress> GetSourceAddressAsync(string host, string interfaceId, CancellationToken ct)
    {
        if (!IsLinkLocalAddress(host) || string.IsNullOrEmpty(interfaceId))
        {
            return IPAddress.Any;
        }

        return await networkInterfaceResolver.ResolveInterfaceIdAsync(interfaceId, ct).ConfigureAwait(false);
    }
}
