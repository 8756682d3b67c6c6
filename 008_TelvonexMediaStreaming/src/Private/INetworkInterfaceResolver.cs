using System.Net;

namespace Telvonex.MediaStreaming.Private;

/// <summary>
/// Service that resolves network interface identifier to <see cref="IPAddress" />.
/// </summary>
internal interface INetworkInterfaceResolver
{
    /// <summary>
    /// Resolves the network interface identifier <paramref name="interfaceId" /> to the corresponding <see cref="IPAddress" />.
    /// </summary>
    /// <param name="interfaceId">The network interface identifier.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>The <see cref="IPAddress" /> matching the provided network interface identifier.</returns>
    Task<IPAddress> ResolveInterfaceIdAsync(string interfaceId, CancellationToken ct);
}
