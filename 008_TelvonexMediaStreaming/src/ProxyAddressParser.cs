/*
 * Turns a proxy setting into an absolute http Uri. It returns false for blank text, for any other
 * scheme, and for a missing host.
 */
namespace Telvonex.MediaStreaming;

/// <summary>
/// Reads a proxy setting: "host:port" or an http URL ("http://host:port").
/// </summary>
internal static class ProxyAddressParser
{
    public static bool TryParseProxyAddress(string? proxyAddress, out Uri proxyUri)
    {
        proxyUri = null!;
        if (string.IsNullOrWhiteSpace(proxyAddress))
        {
            return false;
        }

        var text = proxyAddress.Contains("://", StringComparison.Ordinal) ? proxyAddress : "http://" + proxyAddress;
        if (Uri.TryCreate(text, UriKind.Absolute, out var parsed) && parsed.Scheme == Uri.UriSchemeHttp && parsed.Host.Length > 0)
        {
            proxyUri = parsed;
            return true;
        }

        return false;
    }
}
