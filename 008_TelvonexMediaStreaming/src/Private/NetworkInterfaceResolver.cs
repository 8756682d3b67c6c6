/*
 * Finds the network interface whose Id equals interfaceId and returns its first IPv4 unicast
 * address. It throws NetworkMediaException when no interface matches or the interface has no IPv4
 * address. The work is synchronous, and the result comes back as a completed task.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Private;

/// <summary>
/// The IPv4 address of the machine's network interface with the given id.
/// </summary>
internal class NetworkInterfaceResolver : INetworkInterfaceResolver
{
    public Task<IPAddress> ResolveInterfaceIdAsync(string interfaceId, CancellationToken ct)
    {
        var networkInterface = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.Id == interfaceId)
                               ?? throw new NetworkMediaException($"No network interface with id {interfaceId}.");
        // IPv6 addresses are skipped, and the first IPv4 address is taken in the order the
        // interface reports them.
        var address = networkInterface.GetIPProperties().UnicastAddresses
                          .Select(a => a.Address)
                          .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)
                      ?? throw new NetworkMediaException($"Network interface {interfaceId} has no IPv4 address.");
        return Task.FromResult(address);
    }
}
