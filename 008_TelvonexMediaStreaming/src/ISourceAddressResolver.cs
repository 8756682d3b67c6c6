/*
 * Declares a link-local check for a host and an async lookup of a source address.
 */
using System.Net;

namespace Telvonex.MediaStreaming;

internal interface ISourceAddressResolver
{
    bool IsLinkLocalAddress(string host);

    Task<IPAddress> GetSourceAddressAsync(string host, string interfaceId, CancellationToken ct);
}
